/*
 * Keeps the flat list of legend nodes in the order they are drawn. It wraps a List<LegendNode> and
 * passes Add, Insert, Remove, Contains, IndexOf, Count and enumeration straight to it.
 * LegendChildNodes shares one instance across the tree of child lists: it inserts newly attached
 * nodes at index 0 and removes nodes here when they leave a parent, so this list follows the
 * tree's membership.
 */
using System;
using System.Collections.Generic;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class DisplayOrder : IList<LegendNode>
    {
        /// <summary>
        /// Nothing here rejects a duplicate: Add appends even when the node is already present.
        /// </summary>
        private List<LegendNode> _displayOrder;
        private MapLegend _legend;

        internal DisplayOrder(MapLegend legend)
        {
            _displayOrder = new List<LegendNode>();
            _legend = legend;
        }
        #region IList<LayerBase> Members

        public void Add(LegendNode item)
        {
            _displayOrder.Add(item);
        }

        public void Clear()
        {
            _displayOrder.Clear();
        }

        public bool Contains(LegendNode item)
        {
            return _displayOrder.Contains(item);
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(LegendNode item)
        {
            // Removes only the first match and returns false when the node is absent.
            return _displayOrder.Remove(item);
        }

        public void RemoveAt(int index)
        {
        }

        #endregion

        #region ICollection<LayerBase> Members

        public int Count
        {
            get { return _displayOrder.Count; }
        }

        public void CopyTo(LegendNode[] array, int arrayIndex)
        {
        }

        #endregion

        #region IEnumerable<LayerBase> Members

        public IEnumerator<LegendNode> GetEnumerator()
        {
            return _displayOrder.GetEnumerator();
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

        #region IList<LayerBase> Members

        public LegendNode this[int index]
        {
            get
            {
                return _displayOrder[index];
            }
            set
            {
                // Replacing a slot always throws, so the order changes only through Add, Insert
                // and Remove.
                throw new InvalidOperationException("use add and remove only");
            }
        }

        public int IndexOf(LegendNode item)
        {
            return _displayOrder.IndexOf(item);
        }

        public void Insert(int index, LegendNode item)
        {
            // LegendChildNodes.Add inserts at index 0, the top; an index outside 0..Count throws
            // ArgumentOutOfRangeException from List.
            _displayOrder.Insert(index, item);
        }

        #endregion

    }
}
