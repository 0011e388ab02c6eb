/*
 * A serializable tree node that holds display strings (ID, text, icon, link, value, click script,
 * XML source) and a list of child nodes. XML serialization writes the children as nested "Node"
 * elements and skips the parent back-reference, so serializing a tree does not loop back up.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Web.UI;
using System.Drawing;
using System.Web.UI.WebControls;

namespace CS_Discovery
{
	[XmlType("Node")]
	[Serializable]
	public class SkyTreeNode   
	{
		private string	strID		= null;
		private string	strText		= null;
		private string	strIcon		= null;
		private string	strLink		= null;
		private string	strValue	= null;
		private string	strOnClick	= null;
		private	string	strXMLSource = null;

		private SkyTreeNode		myParent	= null;
		private	SkyTreeNodeList	myNodes		= null;

		public SkyTreeNode()
		{
			// The child list is created here and passed this node, so Nodes is never null on a
			// constructed node.
			myNodes		= new SkyTreeNodeList(this);
		}

		public string ID
		{
			get { return strID; }
			set { strID = value; }
		}
		public string Text
		{
			get { return strText; }
			set { strText = value; }
		}
		public string Icon
		{
			get { return strIcon; }
			set { strIcon = value; }
		}
		public string Link
		{
			get { return strLink; }
			set { strLink = value; }
		}
		public string Value
		{
			get { return strValue; }
			set { strValue = value; }
		}
		public string OnClick
		{
			get { return strOnClick; }
			set { strOnClick = value; }
		}
		public string XMLSource
		{
			get { return strXMLSource; }
			set { strXMLSource = value; }
		}

		/// <summary>
		/// Hidden from designer property grids and ignored by XmlSerializer.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public SkyTreeNode Parent
		{
			get { return myParent; }
			set { myParent = value; }
		}
		/// <summary>
		/// Has no setter, so XmlSerializer fills the existing list on deserialization rather than
		/// replacing it.
		/// </summary>
		[XmlArrayItem("Node", typeof(SkyTreeNode))]
		public SkyTreeNodeList Nodes
		{
			get { return myNodes; }
		}
	}
}
