using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization ;

namespace CS_Discovery
{
	/// <summary>
	/// 控件在页面上呈现的初始值
	/// </summary>
	public class SkyTreeViewControlBuilder:ControlBuilder
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public SkyTreeViewControlBuilder()
		{
		}
	}
}
