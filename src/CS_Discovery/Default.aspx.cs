/*
 * Fills two demo trees from the SkyDemo.mdb Access database on the page's first load and reports
 * their node counts. The first tree is built in full from one sorted four-table join, grouped into
 * customer, order and product levels as the rows stream in. The second gets only customer nodes,
 * each carrying a URL to TreeViewNodeXml.aspx so that its orders and products are fetched in the
 * browser when the node is expanded.
 */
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
			// The database is read only while the first tree is empty. Once it holds nodes, for
			// example restored from view state on a postback, only the labels are refreshed.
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
						SkyTreeNode customerNode = null ;
						SkyTreeNode orderNode = null ;
						// Grouping depends on the ORDER BY, because a new node opens only when the
						// text differs from the previous row's. Rows (A, 1 X, p1), (A, 1 X, p2),
						// (A, 2 Y, p3), (B, 3 Z, p4) give A with orders 1 X {p1, p2} and 2 Y {p3},
						// then B with 3 Z {p4}.
						while ( reader.Read() )
						{
							string strCompanyName = Convert.ToString(reader.GetValue(0));
							string strOrderText = Convert.ToString(reader.GetValue(1));
							string strProductName = Convert.ToString(reader.GetValue(2));

							if( customerNode == null || strCompanyName != customerNode.Text )
							{
								// 若父节点为空或者父节点的Text属性的值不等于指定的值
								orderNode = null ;
								// Clearing orderNode just above makes the next check open a fresh
								// order under this new customer, even if its order text equals the
								// last one seen.
								customerNode = new SkyTreeNode();
								customerNode.Text = strCompanyName ;
								customerNode.Icon = "customer.bmp" ;
								myTreeView.Nodes.Add( customerNode );
							}
							if( orderNode == null || strOrderText != orderNode.Text )
							{
								// 若父节点为空或者父节点的Text属性的值不等于指定的值
								orderNode = new SkyTreeNode();
								orderNode.Text = strOrderText ;
								orderNode.Icon = "order.bmp" ;
								customerNode.Nodes.Add( orderNode );
							}
							SkyTreeNode productNode = new SkyTreeNode();
							productNode.Text = strProductName ;
							productNode.Icon = "product.bmp" ;
							// The name is escaped for a JavaScript string, so a quote in a product
							// name cannot end the alert argument early.
							productNode.OnClick = "alert('"+HttpUtility.JavaScriptStringEncode(strProductName)+"')" ;
							orderNode.Nodes.Add( productNode );
						}
						reader.Close();

						myOleDbCommand.CommandText = @"Select customerid , companyname from customers  order by companyname";
						reader = myOleDbCommand.ExecuteReader();
						while ( reader.Read() )
						{
							SkyTreeNode customerNode2 = new SkyTreeNode();
							customerNode2.ID = System.Guid.NewGuid().ToString() ;
							customerNode2.Text = Convert.ToString(reader.GetValue(1));
							customerNode2.Icon = "customer.bmp" ;
							customerNode2.XMLSource = "TreeViewNodeXml.aspx?KeyType=customerid&KeyValue="
												+Convert.ToString(reader.GetValue(0));
							myTreeView2.Nodes.Add( customerNode2 );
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

			// AllNodes flattens every level, so the first count includes customers, orders and
			// products. The second counts only the customer nodes added here.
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
