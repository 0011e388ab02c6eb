/*
 * Renders a tree of nodes as a div by serializing the root node list to XML and transforming it
 * with an XSLT template embedded in the assembly, either on the server or in the browser through
 * XML data islands. OnLoad adds the shared node CSS classes to the page once, and RenderContents
 * registers the page-wide client scripts once, keyed by this type, before writing the tree itself.
 * In the browser, expanding a node toggles its child table. If the node has no child table but
 * carries an XMLSource URL, its child XML is fetched into a temporary data island and transformed
 * in place. The root node list is kept across postbacks in view state.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl ;
using System.Xml.Serialization ;
using System.Drawing ;

namespace CS_Discovery
{
	/// <summary>
	/// SkyTreeViewControl 类表示树状列表控件类
	/// </summary>
	[ToolboxBitmap(typeof(SkyTreeViewControl))]
    [ControlBuilder(typeof(SkyTreeViewControlBuilder))]
	[Designer( typeof(SkyTreeViewControlDesigner) )]
	public class SkyTreeViewControl : WebControl 
	{
		// 声明树状列表根节点列表集合（ SkyTreeNodeList ）
		private SkyTreeNodeList myNodes = new SkyTreeNodeList();
		// 声明生成XML文档时是否需要使用缩进来书写XML文档
		private bool bolIndentXML = false;
		// 声明是否支持自动滚动
		private bool bolAutoScroll = false ;
		// 声明是否在Web Sever端动态生成HTML代码
		private bool bolGenerateAtServer = true ;
		// 声明是否允许动态加载子节点
		private bool bolDynamicLoadChildNodes = false ;
		// 声明节点CSS样式字符串
		private string strTreeNodeStyleString = "FONT-SIZE: 12px;CURSOR: hand " ;
		// 声明选中的节点的样式字符串
		protected string strSelectedNodeStyleString = "BORDER : #ff0000 1px solid;FONT-SIZE: 12px;MARGIN-BOTTOM: -2px;CURSOR: hand; COLOR: #ffffff;BACKGROUND-COLOR: #000099;TEXT-ALIGN: left";
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public SkyTreeViewControl()
		{
		}

		/// <summary>
		/// 树状列表的根节点列表集合
		/// </summary>
		[Browsable(false)]
		public SkyTreeNodeList Nodes
		{
			get
			{
				return myNodes;
			}
			set
			{
				// An assigned list keeps whatever owner node it was built with. A list from the
				// parameterless constructor sets no Parent on nodes added to it.
				myNodes = value;
			}
		}

		/// <summary>
		///  包含树状列表的所有节点
		/// </summary>
		[Browsable(false)]
		public SkyTreeNodeList AllNodes
		{
			get
			{
				// A new unowned list is built on every read, so SkyTreeNodeList.Add leaves each
				// node's Parent as it is. The list holds the same node objects in depth-first
				// order: roots A (child B, grandchild C) and D give A, B, C, D.
				SkyTreeNodeList list = new SkyTreeNodeList();
				AddNodes( list , myNodes );
				return list ;
			}
		}

		/// <summary>
		///  向某一SkyTreeNodeList容器中添加节点
		/// </summary>
		/// <param name="list">要添加的目标容器</param>
		/// <param name="nodes">要添加的节点容器</param>
		private void AddNodes( SkyTreeNodeList list , SkyTreeNodeList nodes)
		{
			foreach( SkyTreeNode node in nodes )
			{
				list.Add( node );
				if( node.Nodes.Count > 0 )
				{
					AddNodes( list , node.Nodes );
				}
			}
		}

		/// <summary>
		///  生成XML字符串时是否进行缩进 
		/// </summary>
		[Category("Behavior")]
		[Description("生成XML是否进行缩进")]
		[DefaultValue(false)]
		public bool IndentXML
		{
			get
			{
				return bolIndentXML;
			}
			set
			{
				bolIndentXML =value;
			}
		}

		/// <summary>
		///  是否自动出现滚动条 
		/// </summary>
		[Category("Appearance")]
		[Description("是否自动显示滚动条")]
		[DefaultValue(false)]
		public bool AutoScroll
		{
			get
			{
				return bolAutoScroll;
			}
			set
			{
				bolAutoScroll =value;
			}
		}

		/// <summary>
		///  是否动态生成HTML代码 
		/// </summary>
		[Category("Behavior")]
		[Description("在服务器端生成HTML代码")]
		[DefaultValue(true)]
		public bool GenerateAtServer
		{
			get
			{
				return bolGenerateAtServer;
			}
			set
			{
				bolGenerateAtServer =value;
			}
		}

		/// <summary>
		///  动态加载子节点 
		/// </summary>
		[Category("Behavior")]
		[Description("允许动态加载子节点")]
		[DefaultValue(false)]
		public bool DynamicLoadChildNodes
		{
			get
			{
				return bolDynamicLoadChildNodes;
			}
			set
			{
				bolDynamicLoadChildNodes =value;
			}
		}

		/// <summary>
		///  控件呈现时使用的HTML标签（DIV）
		/// </summary>
		[Browsable(false)]
		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				return HtmlTextWriterTag.Div ;
			}
		}

		/// <summary>
		///  生成HTML代码时节点使用的CSS样式的样式文本字符串
		/// </summary>
		[Category("Appearance")]
		[Description("节点CSS样式字符串")]
		public string TreeNodeStyleString
		{
			get
			{
				return strTreeNodeStyleString ;
			}
			set
			{
				strTreeNodeStyleString =value;
			}
		}

		/// <summary>
		///  高亮度显示节点的CSS样式的样式文本字符串
		/// </summary>
		[Description("选中的节点的样式字符串")]
		[Category("Appearance")]
		public string SelectedNodeStyleString
		{
			get
			{
				return strSelectedNodeStyleString ;
			}
			set
			{
				strSelectedNodeStyleString =value;
			}
		}

		/// <summary>
		/// 执行页面装载事件
		/// </summary>
		/// <param name="e"> 属性（ Properties ） </param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );
			// These two class names are the ones the client expand script assigns to node text
			// when it moves the highlight from one node to another.
			string strStyle = @"
.SkyTreeViewControl_TreeNode { " + TreeNodeStyleString + 
							  @"}
.SkyTreeViewControl_SelectedNode{" + SelectedNodeStyleString + 
							  @"}
" ;
			if( this.Page.Header != null )
			{
				// Several tree controls on one page share a single style element, found by its
				// fixed ID. The first control to load therefore decides the CSS, and later
				// controls' style strings are not added.
				bool bolStyleExists = false ;
				foreach( Control control in this.Page.Header.Controls )
				{
					if( control.ID == "SkyTreeViewControl_Style" )
					{
						bolStyleExists = true ;
						break ;
					}
				}
				if( !bolStyleExists )
				{
					HtmlGenericControl htmlGeneric = new HtmlGenericControl("style");
					htmlGeneric.ID = "SkyTreeViewControl_Style" ;
					htmlGeneric.InnerHtml = strStyle ;
					this.Page.Header.Controls.Add( htmlGeneric );
				}
			}
			else
			{
				// Without a server-side head, the styles go out as a client script block, and its
				// key also limits it to one per page.
				Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
				                               "SkyTreeViewControl_Style",
				                               "<style>"+strStyle+ "</style>");
			}
		}

		/// <summary>
		/// 输出当前控件的定义标签（浏览器用来解析树状列表控件的标签）
		/// </summary>
		/// <param name="writer">页面输出流</param>
		protected override void Render(HtmlTextWriter writer)
		{
			// 设置 HTML 标签元素的 overflow属性来实现该控件的滚动条
			if( AutoScroll )
			{
				// Set before base.Render so that the overflow entry is written into the div's
				// style attribute.
				Style["overflow"]="auto";
			}
			// 输出标签
			base.Render(writer);
		}
		
		/// <summary>
		/// 输出控件中包含的HTML代码
		/// </summary>
		/// <param name="writer">页面输出流</param>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			if( base.Page.Site != null )
			{
				// At design time only a text placeholder listing the behaviour settings is
				// written. No scripts are registered and no XML is produced.
				if( base.Page.Site.DesignMode )
				{// 如果是设计状态则使用占位符输出
					Type type = this.GetType();
					writer.WriteLine( "<b>" + this.ID + "</b>" );
					writer.WriteLine( "<br />Type=" + type.FullName );
					writer.WriteLine( "<br />Version=" + type.Assembly.FullName );
					writer.WriteLine( "<br />GenerateAtServer=" + GenerateAtServer );
					writer.WriteLine( "<br />DynamicLoadChildNodes=" + DynamicLoadChildNodes );
					writer.WriteLine( "<br />AutoScroll=" + AutoScroll );
					writer.WriteLine( "<br />IndentXML=" + IndentXML );
					writer.WriteLine( "<br />Lorrono release at 2008-2-19");
					return ;
				}
			}

			// 输出标签元素的属性
			base.RenderContents( writer );

			// 若未定义过一个名称为“SkyTreeViewControlTempXML”的客户端启动脚本块则输出一个JavaScript 脚本块以实现动态加载子节点
			if( DynamicLoadChildNodes )
			{
				// Registered once per page under a fixed key, so several controls share one
				// temporary data island and one loader function.
				if( !Page.ClientScript.IsStartupScriptRegistered(
					        this.GetType(),"SkyTreeViewControlTempXML") )
				{
					// The loader runs on each readyState change of the temporary island and acts
					// only at 'complete'. It stamps the pending node id onto the loaded document
					// as a RootID attribute and transforms the document with the XSLT island. It
					// then replaces the node's loading label with the result, or writes the error
					// text into the label instead. Finally it swaps the icon images with their
					// SrcBack attributes and clears the pending id.
					string strScript = @"

<!-- 

    定义一个XML数据岛标签
    
    当动态加载子节点时使用该XML数据岛来加载定义子节点的XML文档，

    XML数据岛是IE特有技术，其他浏览器可能不支持。

-->
<xml id='SkyTreeViewControlTempXML'
     onreadystatechange='SkyTreeViewControlDynamicLoadChildNodes()' ></xml>

<script language=javascript>

//--------- 开始定义动态加载子节点使用的JavaScript 代码 ---------------------

// 当前动态加载子节点的根节点对象编号
var SkyTreeViewControlDyanmicRootNodeID ;

// 动态加载子节点
function SkyTreeViewControlDynamicLoadChildNodes()
{
    // 获得加载子节点定义数据的XML数据岛对象
    var xml = document.getElementById( 'SkyTreeViewControlTempXML' );
    if( xml == null )
    {
        return ;
    }
    if( xml.readyState != 'complete' )
    {    // 此时说明XML数据岛正处于工作状态，取消当前操作
        return ;
    }
    // 获得当前正在处理的树状列表节点对象
    var RootNode = document.getElementById( SkyTreeViewControlDyanmicRootNodeID + '_text' );
    if( RootNode == null)
        return ;
    var html = '';
    var errorflag = false;

    // 获得包含XSLT代码的XML数据岛对象
    var xsl = document.getElementById( 'SkyTreeViewControlXSLT');
    if( xsl == null )
    {
        // 未找到XSLT文档则设置错误信息
        html = '缺失XSLT数据';
        errorflag = true ;
    }
    else if( xml.XMLDocument.parseError.errorCode != 0)
    {
        // 若加载定义子节点的XML文档错误则设置错误信息
        html = '错误:' + xml.XMLDocument.parseError.reason
                + '[' + xml.XMLDocument.parseError.url + ']' ;
        errorflag = true ;
    }
    else
    {
        if( xml.XMLDocument.documentElement == null )
        {
            html = '未找到根节点';
            errorflag = true ;
        }
        else
        {
            // 将当前节点的HTML标签的编号保存到XML文档中。
            xml.XMLDocument.documentElement.setAttribute(
                'RootID' , 
                SkyTreeViewControlDyanmicRootNodeID );

            // 执行XSLT转换，生成用于显示子列表的HTML字符串
            html = xml.XMLDocument.transformNode( xsl.XMLDocument );
        }
    }
    // 将当前节点的“正在加载...”的字样删掉
    var lbl = document.getElementById( SkyTreeViewControlDyanmicRootNodeID +'_Loading');
    if( lbl != null )
    {
        if( errorflag )
        {
            lbl.innerHTML = '<br />' + html ;
            return ;
        }
        // 将动态生成的HTML代码输出到HTML页面中
        lbl.insertAdjacentHTML('afterEnd', html );
        lbl.parentNode.removeChild( lbl );
    }
    else
    {
        // 将动态生成的HTML代码输出到HTML页面中
        RootNode.insertAdjacentHTML('afterEnd', html );
    }

    // 获得节点的展开点图片对象
    var myExpend    = document.getElementById( SkyTreeViewControlDyanmicRootNodeID + '_expend');
    // 获得节点的图标图片对象
    var myIcon        = document.getElementById( SkyTreeViewControlDyanmicRootNodeID + '_icon');
    // 获得节点的文本对象
    var myText        = document.getElementById( SkyTreeViewControlDyanmicRootNodeID + '_text');
    // 获得子节点表格     
    var myTable        = document.getElementById( SkyTreeViewControlDyanmicRootNodeID + '_table');

    if( myExpend != null 
        && myIcon != null
        && myText != null 
        && myTable != null )
    {
        // 将当前节点的控制图标从收缩状态改变为展开状态
        var SrcBack = myIcon.src ;
        myIcon.src = myIcon.getAttribute('SrcBack');
        myIcon.setAttribute( 'SrcBack' , SrcBack );
        
        SrcBack = myExpend.src ;
        myExpend.src = myExpend.getAttribute('SrcBack');
        myExpend.setAttribute( 'SrcBack' , SrcBack );

        //myTable.scrollIntoView( false );
    }

    SkyTreeViewControlDyanmicRootNodeID = null;

}//function SkyTreeViewControlDynamicLoadChildNodes()

//-------- 本段JavaScript 定义结束 --------------------------

</script>
";	
					Page.ClientScript.RegisterStartupScript( 
						this.GetType() , 
						"SkyTreeViewControlTempXML" , 
						strScript );
				}
			}

			// 若需要在客户端生成HTML代码或动态加载子节点则输出客户端XSLT转换所使用的模板程序
			if( !GenerateAtServer || DynamicLoadChildNodes )
			{
				// The XSLT island and RefreshSkyTreeViewControl serve both client-side rendering
				// and the transform of dynamically loaded child XML, so they are registered for
				// either case, once per page.
				if( !Page.ClientScript.IsStartupScriptRegistered(
					        this.GetType(),"SkyTreeViewControlXSLT") )
				{
					//在客户端页面上输出一个XSLT文档并通过XML数据岛绑定为一个名称为 SkyTreeViewControlXSLT 的对象
					Page.ClientScript.RegisterStartupScript( 
						this.GetType() , 
						"SkyTreeViewControlXSLT" , 
						@"
<!-- 使用一个XML数据岛保存客户端动态生成HTML代码时使用的XSLT代码 -->
<xml id='SkyTreeViewControlXSLT'>" + ReadXSLTString() + @"</xml>

<script language=javascript>

//--------------- 生成树状列表 --------------------------------------
// 参数id 就是树状列表控件的编号
function RefreshSkyTreeViewControl( id )
{
    var xml = document.getElementById( id + '_xml');
    var xsl = document.getElementById( 'SkyTreeViewControlXSLT');
    var container = document.getElementById( id + '_container'  );
    if( container == null )
    {
        alert('未找到目标');
        return ;
    }
    if( container != null )
    {
        if( xml == null )
        {
            container.innerText = '缺失XML数据';
            return ;
        }
        if( xsl == null )
        {
            container.innerText = '缺失XSLT数据';
            return ;
        }
        var html = xml.XMLDocument.transformNode( xsl.XMLDocument );
        container.innerHTML = html ;
    }
}//function RefreshSkyTreeViewControl( id )

</script>");
				}
			}

			// 如果未曾定义过用于展开指定编号的节点的 JavaScript 函数则输出一个JavaScript 函数
			if( !Page.ClientScript.IsStartupScriptRegistered(
				this.GetType(),"SkyTreeViewContrlExpendNodeByID") )
			{
				// Expanding swaps each image's src with its SrcBack attribute and flips the child
				// table's display. A node with no child table but an XMLSource attribute has that
				// attribute removed, so a second click does not fetch again. Its id goes into the
				// single pending-id variable, and the temporary island is pointed at the URL,
				// which starts the asynchronous load handled by the loader above.
				string strScript = @"

<script language=javascript>

// 定义树状列表的当前节点对象
var SkyTreeViewContrlCurrentTreeNode ;

//
//---------------- 展开指定编号的树状列表的节点 ---------------
// 参数 strID 指明节点的ID号
// 参数 bolSelect 指明是否高亮度显示这个树状列表节点
//
function SkyTreeViewContrlExpendNodeByID(strID , bolSelect )
{
    // 获得节点的展开点图片对象
    var myExpend    = document.getElementById(strID + '_expend');
    // 获得节点的图标图片对象 
    var myIcon        = document.getElementById(strID + '_icon');     
    // 获得节点的文本对象
    var myText        = document.getElementById(strID + '_text');     
    // 获得子节点表格
    var myTable        = document.getElementById(strID + '_table'); 

    if( myText == null )
        return ;
    
    if( bolSelect )
    {
        // 设置树状列表节点高亮度显示
        if( SkyTreeViewContrlCurrentTreeNode != myText
            && SkyTreeViewContrlCurrentTreeNode != null)
        {
            SkyTreeViewContrlCurrentTreeNode.className = 'SkyTreeViewControl_TreeNode';
        }

        SkyTreeViewContrlCurrentTreeNode = myText;
        SkyTreeViewContrlCurrentTreeNode.className = 'SkyTreeViewControl_SelectedNode';
    }

    
    // 展开或收缩子节点
    if( myExpend != null 
        && myIcon != null
        && myTable != null )
    {
        // 切换节点前面的展开或收缩样式的图标
        var SrcBack = myIcon.src ;
        myIcon.src = myIcon.getAttribute('SrcBack');
        myIcon.setAttribute( 'SrcBack' , SrcBack );

        // 切换节点前面的 + 或者 - 样式的图标
        SrcBack = myExpend.src ;
        myExpend.src = myExpend.getAttribute('SrcBack');
        myExpend.setAttribute( 'SrcBack' , SrcBack );
        
        // 显示或隐藏包含子节点的表格对象
        if( myTable.style.display != 'none' )
        {
            myTable.style.display='none';
        }
        else
        {
            myTable.style.display='';
        }
    }

    var dyload = false;
    if( myTable == null )
    {
        // 若不存在包含子节点的表格对象则尝试动态加载子节点
        // 此时节点的XMLSource扩展属性就保存着定义子节点的XML文档URL地址。
        var XMLSource = myText.getAttribute('XMLSource');
        if( XMLSource != null && XMLSource.length > 0 )
        {
            // 若设置了该XML文档地址则删除 XMLSource 扩展属性并
            myText.removeAttribute('XMLSource');
            var xml = document.getElementById( 'SkyTreeViewControlTempXML');
            if( xml != null )
            {
                // 设置“正在加载...”字样为显示状态
                SkyTreeViewControlDyanmicRootNodeID = strID ;
                var lbl = document.getElementById( SkyTreeViewControlDyanmicRootNodeID +'_Loading');
                if( lbl != null )
                {
                    lbl.style.display = '';
                }
                // 调用编号为SkyTreeViewControlTempXML 的XML数据岛来异步加载XML文档
                xml.src = XMLSource ;
                dyload = true ;
            }
        }
    }
    if( dyload == false )
    {
        //myText.scrollIntoView( false );
    }

}//function SkyTreeViewContrlExpendNodeByID(strID)

</script>

";
				// Registered in every rendering mode, once per page.
				Page.ClientScript.RegisterStartupScript( 
					this.GetType() , 
					"SkyTreeViewContrlExpendNodeByID" , 
					strScript );
			}

			StringWriter writer2 = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter( writer2 );

			// 如果要求XML文档进行缩进则设置相关标志
			if( IndentXML && !GenerateAtServer )
			{
				// Indentation is applied only when the XML is written into the page for the
				// browser. On the server path the XML is parsed again at once.
				xmlWriter.Indentation =3 ;
				xmlWriter.IndentChar =' ' ;
				xmlWriter.Formatting = Formatting.Indented  ;
			}

			// 将树状列表控件中的树状列表根节点列表转换为XML格式的字符串
			XmlSerializer s = new XmlSerializer( typeof( SkyTreeNodeList ));
			// The whole root list is serialized, and the resulting string feeds either the server
			// transform or the client data island.
			s.Serialize( xmlWriter ,Nodes );
			xmlWriter.Close();
			string strXMLString = writer2.ToString();
			
			// 若该控制为动态生成HTML代码
			if( GenerateAtServer )
			{
				// 载入HTML代码生成模板
				string strXSLTString = ReadXSLTString();
				// On the server path, the cached XSLT text and the serialized tree are both loaded
				// into XmlDocument objects. A new XslCompiledTransform compiles the template on
				// each render and writes the resulting HTML straight into the div.
				XmlDocument xslDoc = new XmlDocument();
				xslDoc.LoadXml( strXSLTString );
				
				// 生成表示树状列表控件的XML文档
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml( strXMLString );

				// 使用XSLT转换模板生成表示树状列表控件的HTML代码片断
				writer2 = new StringWriter();
				XslCompiledTransform xsltrans = new XslCompiledTransform ();
				xsltrans.Load( xslDoc );
				xsltrans.Transform( xmlDoc , null , writer2 );
				
				// 输出HTML代码片断
				writer.Write( writer2.ToString() );
			}
			else
			{
				// On the client path, a placeholder span and an XML island, both named from
				// ClientID, are written out. A per-control startup script keyed by ClientID then
				// calls RefreshSkyTreeViewControl, which replaces the span's contents with the
				// transformed HTML.
				writer.Write( "<span id='" + this.ClientID + "_container' >正在加载，请稍候...</span>"); 
				writer.Write( "<xml id='" + this.ClientID + "_xml'>" + strXMLString + "</xml>" );
				Page.ClientScript.RegisterStartupScript( 
					this.GetType() , 
					"SkyTreeViewControL_Init_" + this.ClientID , 
					@"
<script language=javascript>
RefreshSkyTreeViewControl( '" + this.ClientID + @"' );
</script>
" );
			}
		}
		/// <summary>
		/// Static, so the template is read from the assembly once and then shared by every instance
		/// and request in the application domain.
		/// </summary>
		static string strXSLString = null;
		string ReadXSLTString()
		{
			if( strXSLString == null )
			{
				// Manifest resource names carry a namespace prefix, so the match is on the suffix.
				// The first match is read as UTF-8 and cached. With no match an exception is
				// thrown and nothing is cached, so the next call scans again.
				string[] ResourceNames = this.GetType().Assembly.GetManifestResourceNames();
				for( int i=0 ; i < ResourceNames.Length ; i++ )
				{
					string strTemp = ResourceNames[i];
					if( strTemp.EndsWith(".SkyTreeViewControl.xslt")) 
					{
						Stream strm = this.GetType().Assembly.GetManifestResourceStream( strTemp );
						try
						{
							StreamReader reader = new StreamReader( strm , System.Text.Encoding.UTF8 );
							strXSLString = reader.ReadToEnd();
						}
						finally
						{
							if( strm != null )
								strm.Close();
						}
						return strXSLString ;
					}
				}
				throw (new Exception("未找到程序集资源SkyTreeViewControl.xslt"));
			}
			return strXSLString ;
		}

		protected override object SaveViewState()
		{
			// The node list is put into ViewState before base.SaveViewState runs so that it
			// becomes part of the saved state. SkyTreeNodeList is marked Serializable for this.
			this.ViewState["nodes"]=myNodes;
			return base.SaveViewState ();
		}
		protected override void LoadViewState( object savedState )
		{
			base.LoadViewState ( savedState );
			// Read after base.LoadViewState has restored ViewState. The as cast yields null when
			// no list was saved under this key.
			myNodes = this.ViewState["nodes"] as SkyTreeNodeList ;
		}
	}
}
