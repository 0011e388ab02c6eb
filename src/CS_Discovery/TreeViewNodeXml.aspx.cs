/*
 * Answers the browser's child-node requests for the dynamically loaded tree with an indented XML
 * document whose Nodes root holds one Node element per child. KeyType customerid lists that
 * customer's orders, each pointing back to this page with KeyType orderdetails and its order id.
 * KeyType orderdetails lists the order's products as leaves with a click alert. Any other KeyType
 * yields an empty Nodes element.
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
using System.Xml ;

namespace CS_Discovery
{
	/// <summary>
	/// 演示SkyTreeViewControl动态加载子树节点时使用的网页程序的后置代码代码
	/// </summary>
	public class TreeViewNodeXml : System.Web.UI.Page
	{

		protected void Page_Load(object sender, System.EventArgs e)
		{
			string strKeyType = Request.QueryString["KeyType"];
			string strKeyValue = Request.QueryString["KeyValue"];

			Response.ContentEncoding = System.Text.Encoding.GetEncoding(936);
			Response.ContentType = "text/xml" ;
			XmlTextWriter writer = new System.Xml.XmlTextWriter( Response.Output );
			writer.IndentChar =' ' ; 
			writer.Indentation =3 ;
			writer.Formatting = Formatting.Indented ; 
			writer.WriteStartDocument() ;

			writer.WriteStartElement("Nodes");
			
			OleDbConnection myOleDbConnection = new OleDbConnection();
			try
			{
				myOleDbConnection.ConnectionString 
					= "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" 
					+Server.MapPath("SkyDemo.mdb");
				myOleDbConnection.Open();
				OleDbCommand myOleDbCommand = myOleDbConnection.CreateCommand();
				try
				{
					if( strKeyType=="customerid" )
					{
						// The ? placeholder is bound by position. A missing KeyValue is sent as an
						// empty string rather than null.
						myOleDbCommand.CommandText = "select orderid , shipname from orders where customerid=? order by orderid";
						myOleDbCommand.Parameters.AddWithValue( "customerid" , strKeyValue == null ? "" : strKeyValue );
						IDataReader reader = myOleDbCommand.ExecuteReader();
						while( reader.Read() )
						{
							writer.WriteStartElement("Node") ;
							// The child elements mirror the node properties set on the server side
							// (ID, Icon, Text, XMLSource, OnClick), and a fresh GUID keeps each ID
							// unique on the page.
							writer.WriteElementString( "ID" ,  System.Guid.NewGuid().ToString() );
							writer.WriteElementString("Icon" , "order.bmp" );
							writer.WriteElementString("Text" 
								, Convert.ToString(reader.GetValue(0))
								+ "-" 
								+Convert.ToString(reader.GetValue(1)) );
							// Each order carries its own XMLSource, so expanding it issues a
							// second request that lands in the orderdetails branch.
							writer.WriteElementString("XMLSource" 
								, "TreeViewNodeXml.aspx?KeyType=orderdetails&KeyValue="
								+Convert.ToString(reader.GetValue(0)));
							writer.WriteEndElement();
						}
						reader.Close();
					}
					else if( strKeyType=="orderdetails" )
					{
						myOleDbCommand.CommandText = @"
Select 
	products.productname , 
	orderdetails.quantity 
from 
	orderdetails , 
	products 
where 
	orderdetails.productid = products.productid 
	and orderdetails.orderid=? order by productname " ;
						// Bound as an integer, so a KeyValue that cannot convert makes the command
						// fail. The finally blocks still dispose the command and close the
						// connection.
						myOleDbCommand.Parameters.Add( "orderid" , OleDbType.Integer ).Value = strKeyValue ;
						IDataReader reader = myOleDbCommand.ExecuteReader();
						while( reader.Read() )
						{
							writer.WriteStartElement("Node") ;
							writer.WriteElementString( "ID" ,  System.Guid.NewGuid().ToString() );
							writer.WriteElementString("Icon" , "product.bmp" );
							writer.WriteElementString("Text" 
								, Convert.ToString(reader.GetValue(0)) ) ;
							writer.WriteElementString("OnClick" 
								,"alert('" + HttpUtility.JavaScriptStringEncode(Convert.ToString(reader.GetValue(0))) +"')");
							writer.WriteEndElement();
						}
						reader.Close();
					}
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

			// Reached after either branch and after an unknown key type, so a successful response
			// has a root element even when no rows were found.
			writer.WriteEndElement();

			writer.WriteEndDocument();
			writer.Close() ;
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
