using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb ;

namespace CS_Discovery
{
	/// <summary>
	/// Default 的摘要说明。
	/// </summary>
	public class _Default : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected SkyTreeViewControl myTreeView ;
		protected System.Web.UI.WebControls.Label lblInfo2;
		protected SkyTreeViewControl myTreeView2 ;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if( myTreeView.Nodes.Count == 0 )
			{
				OleDbConnection myOleDbConnection = new OleDbConnection(); 

				try
				{
					myOleDbConnection.ConnectionString 
						= "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
						+ Server.MapPath("SkyDemo.mdb");
					myOleDbConnection.Open();
					OleDbCommand myOleDbCommand = myOleDbConnection.CreateCommand();
					try
					{
						myOleDbCommand.CommandText = @"
select
	trim(Customers.CompanyName) ,
	trim(orders.orderid & chr(32) & orders.shipname) ,
	trim(products.productname)
from 
	customers ,
	orders , 
	orderdetails , 
	products
where 
	customers.customerid = orders.customerid 
	and orders.orderid = orderdetails.orderid
	and orderdetails.productid = products.productid
order by 
	trim(Customers.CompanyName) , 
	orders.orderid,
	trim(products.productname)";
						IDataReader reader = myOleDbCommand.ExecuteReader();
						SkyTreeNode node = null ;
						SkyTreeNode node2 = null ;
						while ( reader.Read() )
						{
							string str1 = Convert.ToString(reader.GetValue(0));
							string str2 = Convert.ToString(reader.GetValue(1));
							string str3 = Convert.ToString(reader.GetValue(2));

							if( node == null || str1 != node.Text )
							{
								// 若父节点为空或者父节点的Text属性的值不等于指定的值
								node2 = null ;
								node = new SkyTreeNode();
								node.Text = str1 ;
								node.Icon = "customer.bmp" ;
								myTreeView.Nodes.Add( node );
							}
							if( node2 == null || str2 != node2.Text )
							{
								// 若父节点为空或者父节点的Text属性的值不等于指定的值
								node2 = new SkyTreeNode();
								node2.Text = str2 ;
								node2.Icon = "order.bmp" ;
								node.Nodes.Add( node2 );
							}
							SkyTreeNode node3 = new SkyTreeNode();
							node3.Text = str3 ;
							node3.Icon = "product.bmp" ;
							node3.OnClick = "alert('"+HttpUtility.JavaScriptStringEncode(str3)+"')" ;
							node2.Nodes.Add( node3 );
						}
						reader.Close();

						myOleDbCommand.CommandText = @"Select customerid , companyname from customers  order by companyname";
						reader = myOleDbCommand.ExecuteReader();
						while ( reader.Read() )
						{
							string g = System.Guid.NewGuid().ToString();
							SkyTreeNode node4 = new SkyTreeNode();
							node4.ID = g ;
							node4.Text = Convert.ToString(reader.GetValue(1));
							node4.Icon = "customer.bmp" ;
							node4.XMLSource = "TreeViewNodeXml.aspx?KeyType=customerid&KeyValue="
												+Convert.ToString(reader.GetValue(0));
							myTreeView2.Nodes.Add( node4 );
						}
						reader.Close();
					}
					finally
					{
						if( myOleDbCommand != null )
							myOleDbCommand.Dispose();
					}
				}
				finally
				{
					if( myOleDbConnection != null )
						myOleDbConnection.Close();
				}
			}

			lblInfo.Text = "本控件共有节点 " + myTreeView.AllNodes.Count + " 个";
			lblInfo2.Text = "本控件初始化有 " + myTreeView2.AllNodes.Count + " 个节点，能动态加载子节点";
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
