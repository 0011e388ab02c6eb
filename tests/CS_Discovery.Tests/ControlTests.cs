/*
 * Renders SkyTreeViewControl inside a bare Page, with no HTTP request, and checks the markup and
 * the scripts the control registers. The helpers build a two-level tree, render any control to a
 * string, call protected lifecycle methods through reflection, and ask the page's ClientScript
 * which startup scripts are registered under the control's type. Each test makes its own Page, so
 * registrations from one test do not show up in another.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml;
using Xunit;

namespace CS_Discovery.Tests
{
	/// <summary>
	/// 在进程内呈现 SkyTreeViewControl，测试它的选项和 SkyTreeNodeList 的规则
	/// </summary>
	public class ControlTests
	{
		/// <summary>
		/// 页面上的一个树状列表控件，有一个客户节点和它的一个订单节点
		/// </summary>
		static SkyTreeViewControl NewTree( Page page , string id )
		{
			// The tree is added to the page before it gets nodes, so its Page is the one whose
			// ClientScript the tests inspect.
			SkyTreeViewControl tree = new SkyTreeViewControl();
			tree.ID = id;
			page.Controls.Add( tree );
			SkyTreeNode node = new SkyTreeNode();
			node.Text = "客户";
			SkyTreeNode child = new SkyTreeNode();
			child.Text = "订单";
			node.Nodes.Add( child );
			tree.Nodes.Add( node );
			return tree;
		}

		static string Render( Control control )
		{
			StringWriter writer = new StringWriter();
			// RenderControl only renders and runs no page lifecycle, so tests that need OnInit or
			// OnLoad first call Raise.
			control.RenderControl( new HtmlTextWriter( writer ) );
			return writer.ToString();
		}

		/// <summary>
		/// 像页面的生命周期那样调用控件的 OnInit 或 OnLoad
		/// </summary>
		static void Raise( Control control , string name )
		{
			// BindingFlags.NonPublic | Instance also finds protected methods inherited from
			// Control; a name that matches nothing gives null and then a NullReferenceException.
			control.GetType().GetMethod( name , BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( control , new object[]{ EventArgs.Empty } );
		}

		static bool Registered( Page page , string key )
		{
			// Keys are compared exactly, together with the SkyTreeViewControl type.
			return page.ClientScript.IsStartupScriptRegistered( typeof( SkyTreeViewControl ) , key );
		}

		[Fact]
		public void GenerateAtBrowserWritesContainerAndXmlIsland()
		{
			Page page = new Page();
			SkyTreeViewControl tree = NewTree( page , "tree" );
			// With browser-side generation the control writes a loading placeholder and the nodes
			// as an XML island; Singleline lets the regex capture the island across line breaks.
			tree.GenerateAtServer = false;
			string html = Render( tree );
			Assert.Contains( "<span id='tree_container' >正在加载，请稍候...</span>" , html );
			string strXML = Regex.Match( html , "<xml id='tree_xml'>(.*)</xml>" , RegexOptions.Singleline ).Groups[1].Value;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml( strXML );
			Assert.Equal( "订单" , doc.SelectSingleNode( "/ArrayOfNode/Node[Text='客户']/Nodes/Node/Text" ).InnerText );
			// Without IndentXML the serialized XML must be on one line.
			Assert.DoesNotContain( "\n" , strXML );
			Assert.True( Registered( page , "SkyTreeViewControL_Init_tree" ) );
			Assert.True( Registered( page , "SkyTreeViewControlXSLT" ) );
			// DynamicLoadChildNodes is off, so the temporary-XML script must not be registered.
			Assert.False( Registered( page , "SkyTreeViewControlTempXML" ) );

			tree.IndentXML = true;
			// IndentXML gives three-space indentation below the ArrayOfNode root.
			Assert.Contains( "\n   <Node>\n      <Text>客户</Text>" , Render( tree ) );
		}

		[Fact]
		public void DynamicLoadRegistersTempXmlAndXsltOncePerPage()
		{
			Page page = new Page();
			// The default server-side rendering writes no XML island and registers no XSLT script.
			Assert.DoesNotContain( "<xml" , Render( NewTree( page , "tree1" ) ) );
			Assert.False( Registered( page , "SkyTreeViewControlXSLT" ) );

			NewTree( page , "tree2" ).DynamicLoadChildNodes = true;
			NewTree( page , "tree3" ).DynamicLoadChildNodes = true;
			// Both dynamic trees use the same page-wide keys, so rendering the whole page is
			// checked against one registration of each.
			Render( page );
			Assert.True( Registered( page , "SkyTreeViewControlTempXML" ) );
			Assert.True( Registered( page , "SkyTreeViewControlXSLT" ) );
		}

		[Fact]
		public void AutoScrollSetsOverflow()
		{
			Page page = new Page();
			SkyTreeViewControl tree = NewTree( page , "tree" );
			Assert.DoesNotContain( "overflow" , Render( tree ) );
			tree.AutoScroll = true;
			// AutoScroll wraps the output in a div that carries the control ID and overflow:auto.
			Assert.StartsWith( "<div id=\"tree\" style=\"overflow:auto;\">" , Render( tree ) );
		}

		[Fact]
		public void NodeStylesGoToHeadOrClientScriptBlock()
		{
			Page page = new Page();
			HtmlHead head = new HtmlHead();
			page.Controls.Add( head );
			// HtmlHead.OnInit makes the head the page's Header, which the trees then look for in
			// OnLoad.
			Raise( head , "OnInit" );
			SkyTreeViewControl tree = NewTree( page , "tree1" );
			tree.TreeNodeStyleString = "COLOR: green";
			tree.SelectedNodeStyleString = "COLOR: red";
			Raise( tree , "OnLoad" );
			Raise( NewTree( page , "tree2" ) , "OnLoad" );
			// Assert.Single checks that the second tree's OnLoad adds no second style element to
			// the head; the CSS text, spacing included, must match exactly.
			string html = Render( Assert.Single( head.Controls.Cast<Control>() ) );
			Assert.Contains( ".SkyTreeViewControl_TreeNode { COLOR: green}" , html );
			Assert.Contains( ".SkyTreeViewControl_SelectedNode{COLOR: red}" , html );

			Page page2 = new Page();
			// Without a head, the styles go into a client script block keyed
			// SkyTreeViewControl_Style.
			Raise( NewTree( page2 , "tree" ) , "OnLoad" );
			Assert.True( page2.ClientScript.IsClientScriptBlockRegistered( typeof( SkyTreeViewControl ) , "SkyTreeViewControl_Style" ) );
		}

		/// <summary>
		/// 处于设计状态的站点
		/// </summary>
		class DesignSite : ISite
		{
			public IComponent Component { get { return null; } }
			public IContainer Container { get { return null; } }
			/// <summary>
			/// DesignMode is the only member that matters; the rest return null or are empty.
			/// </summary>
			public bool DesignMode { get { return true; } }
			public string Name { get; set; }
			public object GetService( Type serviceType ) { return null; }
		}

		[Fact]
		public void DesignModeWritesPlaceholder()
		{
			Page page = new Page();
			page.Site = new DesignSite();
			SkyTreeViewControl tree = NewTree( page , "tree" );
			tree.DynamicLoadChildNodes = true;
			string html = Render( tree );
			// In design mode the control shows its ID in bold and its DynamicLoadChildNodes
			// setting instead of nodes, and registers no temporary-XML script.
			Assert.Contains( "<b>tree</b>" , html );
			Assert.Contains( "<br />DynamicLoadChildNodes=True" , html );
			Assert.DoesNotContain( "客户" , html );
			Assert.False( Registered( page , "SkyTreeViewControlTempXML" ) );
		}

		[Fact]
		public void NodeListRules()
		{
			SkyTreeNode owner = new SkyTreeNode();
			// Both Add and AddRange reject null.
			Assert.Throws<ArgumentNullException>( () => owner.Nodes.Add( null ) );
			Assert.Throws<ArgumentNullException>( () => owner.Nodes.AddRange( null ) );

			SkyTreeNode a = new SkyTreeNode();
			SkyTreeNode b = new SkyTreeNode();
			SkyTreeNode c = new SkyTreeNode();
			owner.Nodes.Add( a );
			a.Nodes.AddRange( new SkyTreeNode[]{ b , c } );
			// Adding a node to a node's list sets its Parent to the owning node.
			Assert.Same( owner , a.Parent );
			Assert.Same( a , b.Parent );
			Assert.Same( a , c.Parent );

			SkyTreeViewControl tree = new SkyTreeViewControl();
			SkyTreeNode d = new SkyTreeNode();
			tree.Nodes.AddRange( new SkyTreeNode[]{ owner , d } );
			// AllNodes lists depth-first, parents before their children: owner, a, b, c, then d.
			Assert.Equal( new SkyTreeNode[]{ owner , a , b , c , d } , tree.AllNodes.Cast<SkyTreeNode>() );
		}
	}
}
