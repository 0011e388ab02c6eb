using System;
using System.Collections;
using System.ComponentModel;


namespace CS_Discovery
{

	/// <summary>
	/// SkyTreeNodeList 包含 SkyTreeNode 列表
	/// </summary>
	[Serializable()]
	public class SkyTreeNodeList:CollectionBase
	{   
		// 声明树状列表节点的父节点
		private SkyTreeNode myOwnerNode = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		public SkyTreeNodeList()
		{
		}
		
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="node">所有者节点</param>
		public SkyTreeNodeList(SkyTreeNode node)
		{
			// When an owner is set, Add and AddRange make each added node a child of that owner.
			myOwnerNode = node ;
		}
		
		/// <summary>
		///  返回所有者节点
		/// </summary>
		[Browsable(false)]
		public SkyTreeNode OwnerNode
		{
			get
			{
				return myOwnerNode;
			}
		}

		/// <summary>
		/// 树状列表节点
		/// </summary>
		public SkyTreeNode this[ int index ]
		{
			get
			{
				return ((SkyTreeNode)(List[index]));
			}
		}

		/// <summary>
		/// 添加一个节点
		/// </summary>
		/// <param name="node">要添加的节点对象</param> 
		public int Add(SkyTreeNode node)
		{
			if( node == null )
				throw ( new ArgumentNullException("node") );

			// A list without an owner, such as a root list or the flat list from AllNodes, leaves
			// the node's Parent unchanged.
			if( myOwnerNode != null )
				node.Parent = myOwnerNode ;
			return List.Add( node );
		}

		/// <summary>
		/// 添加一个包含节点的数组
		/// </summary>
		/// <param name="nodes">节点数组</param> 
		public void AddRange( ICollection nodes )
		{
			if( nodes == null )
			{
				throw ( new ArgumentNullException("nodes") );
			}
 
			// Each element is cast to SkyTreeNode, so an element of another type throws
			// InvalidCastException. Nodes added before the failing one stay in the list.
			foreach( SkyTreeNode node in nodes )
			{
				if( myOwnerNode != null )
					node.Parent = myOwnerNode ;
				List.Add( node );
			}
		}

		/// <summary>
		/// 将集合中指定的节点从集合中移除
		/// </summary>
		/// <param name="node">要从集合中移除的节点对象</param> 
		public void Remove( SkyTreeNode node )
		{
			List.Remove( node );
		}

		/// <summary>
		/// 返回该集合中指定节点的索引
		/// </summary>
		/// <param name="node">要查找的节点对象</param> 
		public int IndexOf( SkyTreeNode node )
		{
			return List.IndexOf( node );
		}

		/// <summary>
		/// 确定回该集合中是否包含了指定节点
		/// </summary>
		/// <param name="node">要查找的节点对象</param>
		/// <returns>返回该集合中是否包含了指定节点</returns>
		public bool Contains( SkyTreeNode node )
		{
			return List.Contains( node );
		}
	}
}
