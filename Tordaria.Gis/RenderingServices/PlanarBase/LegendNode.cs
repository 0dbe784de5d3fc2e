using System;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
	/// <summary>
	/// Abstract legend tree node; the node with no parent is the root and must be a MapLegend.
	/// </summary>
	public abstract class LegendNode
	{
		protected string _title;
		protected LegendNodeType _nodeType;
		protected LegendNode _parent;
		public string Description;
		protected LegendNode(){}

		protected LegendNode(LegendNode parent, string title):this()
		{
			_parent = parent;
			_title = title;
		}

		/// <summary>
		/// Recomputed on each read by walking up: root 0, its child 1, grandchild 2.
		/// </summary>
		public int TreeLevel
		{ get
			{ if (_parent == null) return 0;
			  else return _parent.TreeLevel + 1;
			}
		}

		/// <summary>
		/// A parentless node that is not a MapLegend throws InvalidCastException here.
		/// </summary>
		public MapLegend Legend
		{ get
			{ if (_parent == null) return (MapLegend)(object)this;
			  else return _parent.Legend;
			}
		}

		public LegendNode ParentNode()
		{	return _parent;
		}

		public virtual LegendNode Parent
		{ set
			{	if (value == null)
					throw new System.InvalidOperationException("error unsupported null as parent\r\n                                                use RemoveNode() instead");
				// Only the constructor can leave the parent null.
				_parent = value;
			}
		}

		/// <summary>
		/// the type of node
		/// </summary>
		public LegendNodeType NodeType
		{ get
			{	return _nodeType;
			}
		}

		/// <summary>
		/// title of the node
		/// </summary>
		public string Title
		{ get
			{ return _title;
			}
			set
			{	_title = value;
			}
		}

		/// <summary>
		/// procedure to be implemented by each concrete class,
		/// used to render the data associated with the symbols
		/// to paint a sample.
		/// </summary>
		public abstract void RenderData();
	}
}
