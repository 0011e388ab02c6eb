/*
 * Runs the pages through a live site, which IClassFixture starts once for the whole class. Nodes
 * turns rendered tree HTML into indented text lines, Between cuts out one part of a page, and
 * Texts reads one field from each top-level node of an XML answer. The tests cover the node XML
 * endpoint, both trees on Default.aspx, a postback that carries only the view state, and the
 * stylesheet embedded in the assembly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
using Xunit;

namespace CS_Discovery.Tests
{
	/// <summary>
	/// 通过 serve 启动的站点测试 Default.aspx 和 TreeViewNodeXml.aspx
	/// </summary>
	public class PageTests : IClassFixture<Site>
	{
		private Site mySite;

		public PageTests( Site site )
		{
			mySite = site;
		}

		/// <summary>
		/// HTML 代码中的节点：前面的空格数是节点的层次，后面是节点的 OnClick 或 XMLSource
		/// </summary>
		static List<string> Nodes( string html )
		{
			List<string> list = new List<string>();
			int depth = 0;
			// Each <table raises the depth and each </table> lowers it. In a span, group 1 is the
			// node ID (the \1 backreference requires the same ID in onclick), group 2 is the
			// script after the expand call, group 3 the optional XMLSource and group 4 the text.
			// For example, text 牛奶 with alert('牛奶') at depth 2 gives "  牛奶 alert('牛奶')".
			foreach( Match m in Regex.Matches( html , @"<table|</table>|<span id=""([^""]*)_text"" class=""SkyTreeViewControl_TreeNode"" onclick=""SkyTreeViewContrlExpendNodeByID\('\1',true\);([^""]*)""(?: XMLSource=""([^""]*)"")?>([^<]*)" ) )
			{
				if( m.Value == "<table" )
					depth++;
				else if( m.Value == "</table>" )
					depth--;
				else
					list.Add( ( new string( ' ' , depth ) + m.Groups[4].Value + " " + m.Groups[2].Value + m.Groups[3].Value ).TrimEnd() );
			}
			return list;
		}

		static string Between( string text , string start , string end )
		{
			int index = text.IndexOf( start );
			// The result keeps start but not end, and end is searched only after start; if start
			// is absent, Substring throws.
			return text.Substring( index , text.IndexOf( end , index ) - index );
		}

		static List<string> Texts( XmlDocument doc , string name )
		{
			List<string> list = new List<string>();
			// Only direct children of the Nodes root are read.
			foreach( XmlNode node in doc.SelectNodes( "/Nodes/Node/" + name ) )
				list.Add( node.InnerText );
			return list;
		}

		[Fact]
		public void TreeViewNodeXmlAnswersOrdersAndProducts()
		{
			XmlDocument orders = mySite.GetXml( "TreeViewNodeXml.aspx?KeyType=customerid&KeyValue=ALFKI" );
			// Order nodes read "order number-contact", and each links to its order details through
			// XMLSource.
			Assert.Equal( new string[]{ "10248-余小姐" , "10252-王先生" } , Texts( orders , "Text" ) );
			Assert.Equal( new string[]{ "TreeViewNodeXml.aspx?KeyType=orderdetails&KeyValue=10248" , "TreeViewNodeXml.aspx?KeyType=orderdetails&KeyValue=10252" } , Texts( orders , "XMLSource" ) );

			XmlDocument products = mySite.GetXml( Texts( orders , "XMLSource" )[1] );
			Assert.Equal( new string[]{ "牛奶" , "盐" , "麻油" } , Texts( products , "Text" ) );
			Assert.Equal( new string[]{ "alert('牛奶')" , "alert('盐')" , "alert('麻油')" } , Texts( products , "OnClick" ) );

			XmlDocument products2 = mySite.GetXml( "TreeViewNodeXml.aspx?KeyType=orderdetails&KeyValue=10253" );
			Assert.Equal( new string[]{ "alert('Anton\\u0027s 辣酱')" , "alert('蕃茄酱')" } , Texts( products2 , "OnClick" ) );

			// Without KeyType and KeyValue the answer is an empty Nodes root.
			XmlDocument none = mySite.GetXml( "TreeViewNodeXml.aspx" );
			Assert.Equal( "Nodes" , none.DocumentElement.Name );
			Assert.False( none.DocumentElement.HasChildNodes );
		}

		[Fact]
		public void DefaultShowsBothTreesFromSkyDemo()
		{
			string html = mySite.Get( "Default.aspx" );
			Assert.Equal( new string[]
			{
				"三川实业有限公司" ,
				" 10248 余小姐" ,
				"  苹果汁 alert('苹果汁')" ,
				"  蕃茄酱 alert('蕃茄酱')" ,
				" 10252 王先生" ,
				"  牛奶 alert('牛奶')" ,
				"  盐 alert('盐')" ,
				"  麻油 alert('麻油')" ,
				"东南实业" ,
				" 10250 刘先生" ,
				"  牛奶 alert('牛奶')" ,
				"  麻油 alert('麻油')" ,
				"坦森行贸易" ,
				" 10249 陈先生" ,
				"  盐 alert('盐')" ,
				"  苹果汁 alert('苹果汁')" ,
				" 10253 李小姐" ,
				"  Anton's 辣酱 alert('Anton\\u0027s 辣酱')" ,
				"  蕃茄酱 alert('蕃茄酱')"
			} , Nodes( Between( html , "id=\"myTreeView\"" , "id=\"lblInfo2\"" ) ) );
			// The 19 lines above are 3 customers, 5 orders and 11 products, which matches the
			// count in the label.
			Assert.Contains( ">本控件共有节点 19 个<" , html );
			// The second tree loads children on demand, so it renders only the customers with
			// their XMLSource, &amp; encoded in the attribute.
			Assert.Equal( new string[]
			{
				"三川实业有限公司 TreeViewNodeXml.aspx?KeyType=customerid&amp;KeyValue=ALFKI" ,
				"东南实业 TreeViewNodeXml.aspx?KeyType=customerid&amp;KeyValue=ANATR" ,
				"坦森行贸易 TreeViewNodeXml.aspx?KeyType=customerid&amp;KeyValue=ANTON"
			} , Nodes( Between( html , "id=\"myTreeView2\"" , "<script" ) ) );
			// Newlines are replaced so that . can match across lines of the head.
			Assert.Matches( @"<head>.*<style id=""SkyTreeViewControl_Style"">\s*\.SkyTreeViewControl_TreeNode \{.*</head>" , html.Replace( "\n" , " " ) );
		}

		[Fact]
		public void PostBackRestoresTreesFromViewState()
		{
			string html = mySite.Get( "Default.aspx" );
			NameValueCollection values = new NameValueCollection();
			// Only __VIEWSTATE is posted, so the trees in the answer must come from the view
			// state.
			values["__VIEWSTATE"] = Regex.Match( html , @"id=""__VIEWSTATE"" value=""([^""]*)""" ).Groups[1].Value;
			string html2 = mySite.Post( "Default.aspx" , values );
			Assert.Equal( Between( html , "id=\"lblInfo\"" , "<script" ) , Between( html2 , "id=\"lblInfo\"" , "<script" ) );
		}

		[Fact]
		public void StylesheetShowsLoadedChildNodesUnderRootID()
		{
			XmlDocument xml = mySite.GetXml( "TreeViewNodeXml.aspx?KeyType=customerid&KeyValue=ANTON" );
			// The stylesheet takes the table and span IDs from RootID, as the root_table assertion
			// below shows.
			xml.DocumentElement.SetAttribute( "RootID" , "root" );
			XslCompiledTransform xslt = new XslCompiledTransform();
			using( Stream stream = typeof( SkyTreeViewControl ).Assembly.GetManifestResourceStream( "CS_Discovery.SkyTreeViewControl.xslt" ) )
				xslt.Load( XmlReader.Create( stream ) );
			StringWriter writer = new StringWriter();
			xslt.Transform( xml , null , writer );
			string html = writer.ToString();

			Assert.StartsWith( "<table id=\"root_table\" style=\"\"" , html.Trim() );
			// Node IDs are generated, so the expected span is built from the ID in the XML.
			string id = xml.SelectSingleNode( "/Nodes/Node[2]/ID" ).InnerText;
			Assert.Contains( "<span id=\"" + id + "_text\" class=\"SkyTreeViewControl_TreeNode\" onclick=\"SkyTreeViewContrlExpendNodeByID('" + id + "',true);\" XMLSource=\"TreeViewNodeXml.aspx?KeyType=orderdetails&amp;KeyValue=10253\">10253-李小姐</span><span id=\"" + id + "_Loading\" style=\"display:none\">" , html );
			Assert.Equal( new string[]
			{
				" 10249-陈先生 TreeViewNodeXml.aspx?KeyType=orderdetails&amp;KeyValue=10249" ,
				" 10253-李小姐 TreeViewNodeXml.aspx?KeyType=orderdetails&amp;KeyValue=10253"
			} , Nodes( html ) );
		}
	}
}
