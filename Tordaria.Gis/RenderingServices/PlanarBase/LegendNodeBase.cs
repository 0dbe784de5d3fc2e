/*
 * Base for the nodes of a legend tree: each node keeps a title, a node type and a parent link, and
 * depth and owning legend are both found by walking parent links upward to the node with no
 * parent. Derived classes supply RenderData.
 */
using System;

using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
	public abstract class LegendNodeBase
	{
		protected string			 _title;
		protected LegendNodeType	 _nodeType;
		protected LegendNodeBase	 _parent;

		public string Description;

		/// <summary>
		/// Counts parent links, so a node under a child of the root returns 2.
		/// </summary>
		public int TreeLevel
		{
			get
			{
				if(_parent == null)
					return 0;
				else
					return _parent.TreeLevel + 1;
			}
		}
		
		public MapLegend Legend
		{
			get
			{
				// The parentless root is taken to be the MapLegend itself.
				if(_parent == null)
					return (MapLegend)(object)this;
				else
					return _parent.Legend;
			}
		}
		
		public LegendNodeBase ParentNode()
		{
			return _parent;
		}

		public virtual LegendNodeBase Parent
		{
			set
			{
				if(value == null)
					throw new InvalidOperationException("error unsupported null as parent\r\n                                                use RemoveNode() instead");

				_parent = value;
			}
		}

		public LegendNodeType NodeType
		{
			get
			{
				return _nodeType;
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}
		
		public abstract void RenderData( );		
			
		protected LegendNodeBase()
		{
		}

		/// <summary>
		/// Stores the parent directly, bypassing the Parent setter's null check, so passing null
		/// here makes a root node.
		/// </summary>
		protected LegendNodeBase(LegendNodeBase parent, string title)
			: this()
		{
			_parent = parent;
			_title = title;
		}
	}
}
