using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization ;

namespace CS_Discovery
{
	/// <summary>
	/// 在设计时执行的功能 , SkyTreeViewControlDesigner 类用于在设计时支持 SkyTreeViewControl控件。
	/// </summary>
	public class SkyTreeViewControlDesigner:System.Web.UI.Design.ControlDesigner
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public SkyTreeViewControlDesigner()
		{
		}

		/// <summary>
		/// 指定控件是否可以调整 
		/// </summary>
		public override bool AllowResize
		{
			// Returning true lets the control be resized on the design surface.
			get
			{
				return true;
			}
		}
	}
}
