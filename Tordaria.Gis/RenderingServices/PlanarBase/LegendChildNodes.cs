using System;
using System.Collections.Generic;
namespace Tordaria.Gis.RenderingServices.PlanarBase
 {
    /// <summary>
    /// Direct children of one legend node, kept in insertion order; the drawing order lives
    /// separately in the DisplayOrder set on this list.
    /// </summary>
    public class LegendChildNodes : IList<LegendNode>
    {
        private List<LegendNode> _childs;
        protected DisplayOrder _displayOrder;
        private LeafLegendNode _parent;

        internal LegendChildNodes()
        {
            _childs = new List<LegendNode>();
        }
        internal LegendChildNodes(LeafLegendNode parent):this()
        {
            _parent = parent;
        }

        /// <summary>
        /// Write-only and never null, because Add pushes new nodes into this order.
        /// </summary>
        public DisplayOrder DisplayOrder
        {
            set
            {
                if (value == null)
                    throw new ArgumentException("LegendChildNodes.DisplayOrder invalid null");
                _displayOrder = value;
            }
        }
        public LeafLegendNode Parent
        {
            set
            {
                if (value == null)
                    throw new ArgumentException("LegendChildNodes.Parent invalid null");
                _parent = value;
            }
        }


        #region IList<LegendNode> Members
        /// <summary>
        /// Add to last
        /// </summary>
        /// <param name="newChild"></param>
        public void Add(LegendNode newChild)
        {
            // A node owned by another parent is first detached from it with
            // RemoveNode(newChild,false) and is not pushed into the display order again. A node
            // with no parent, or under this parent but not yet in this list, goes to index 0, the top.
            // A node already in this list is left as it is. DisplayOrder
            // must be set before such a node is added.
            if (_childs.Contains(newChild))
                return;
            if (newChild.ParentNode() != null && newChild.ParentNode() != _parent)
                ((LeafLegendNode)newChild.ParentNode()).RemoveNode(newChild,false);
            else
                _displayOrder.Insert(0, newChild); // if new which has been removed from display order just add: while display order is added from top downwards we push on top
            // Both branches end here, so the node always joins the child list.
            _childs.Add(newChild); // always add: tree should not have doubles
            // The parent is reassigned only after the old parent has been asked to drop the node.
            newChild.Parent = _parent;
        }
        public void Clear()
        {
        }
        public bool Contains(LegendNode item)
        {
            return _childs.Contains(item);
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        public bool Remove(LegendNode item)
        {
            return Remove(item, true);
        }
        public bool Remove(LegendNode item, bool removeFromDisplayOrder)
        {
            // Returns true only when the node left the child list and, if asked, the display order;
            // the display order is touched only if the node was a child here.
            return (_childs.Remove(item) && (!removeFromDisplayOrder || _displayOrder.Remove(item)));
        }
        public void RemoveAt(int index)
        {
        }

        #endregion


        #region ICollection<LegendNode> Members

        public int Count
        {
            get { return _childs.Count; }
        }
        public void CopyTo(LegendNode[] array, int arrayIndex)
        {
        }

        #endregion

        #region IEnumerable<LegendNode> Members

        public IEnumerator<LegendNode> GetEnumerator()
        {
            return _childs.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IDNavigator Members

        public void MoveNode(int nodeIndex, int newPositionIndex)
        {

        }
        #endregion

        #region IList<LegendNode> Members

        public LegendNode this[int index]
        {
            get
            {
                return _childs[index];
            }
            set
            {
                _childs[index] = value;
            }
        }
        public int IndexOf(LegendNode item)
        {
            return _childs.IndexOf(item);
        }
        public void Insert(int index, LegendNode item)
        {

        }
        #endregion
    }
}
