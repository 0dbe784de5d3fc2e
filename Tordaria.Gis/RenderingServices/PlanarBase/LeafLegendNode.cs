/*
 * Legend node that holds child nodes in a LegendChildNodes collection, passing inserts and
 * removals straight to that collection. When the node gets a parent, the collection is pointed at
 * this node and at the display order of the parent's legend, so the children join that legend's
 * ordering. Rendering does nothing here.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.DataServices;
using System.Data.Common;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using System.Xml.Serialization;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class LeafLegendNode:LegendNode
    {
        protected LegendChildNodes _childNodes;
        public LeafLegendNode() : base()
        {
            _childNodes = new LegendChildNodes();
        }

        public LeafLegendNode(LegendNode parent,string title):base(null,title)
        {
            // Binds the children to this node and marks it as a group node; the base receives a
            // null parent.
            _childNodes = new LegendChildNodes(this);

            _nodeType = LegendNodeType.GroupNode;
        }

        public LegendChildNodes ChildNodes
        {
            get
            {
                return _childNodes;
            }
            set
            {
                if (value == null) throw new ArgumentException("LegendChildNodes.ChildNodes.set, null unsupported");
                _childNodes = value;
            }
        }

        public LegendNode InsertNode(LegendNode newChild)
        {
            _childNodes.Add(newChild);
            // Returns the argument unchanged, so a new node can be inserted and kept in one
            // expression.
            return newChild;
        }

        public LegendNode RemoveNode(LegendNode childToRemove, bool removeFromDisplayOrder)
        {
            _childNodes.Remove(childToRemove, removeFromDisplayOrder);
            return childToRemove;
        }

        /// <summary>
        /// Always removes the child from the display order as well.
        /// </summary>
        protected LegendNode removeNode(LegendNode childToRemove)
        {
            return RemoveNode(childToRemove, true);
        }

        public override LegendNode Parent
        {
            set
            {
                base.Parent = value;
                // A null value throws when its Legend is read.
                _childNodes.Parent = this;
                // Children take their display order from the new parent's legend, so moving a
                // subtree under another legend orders it there.
                _childNodes.DisplayOrder = value.Legend.DisplayOrder;
            }
        }

    public override void RenderData()
    {
    }
  }//class LeafLegendNode
}//namespace
