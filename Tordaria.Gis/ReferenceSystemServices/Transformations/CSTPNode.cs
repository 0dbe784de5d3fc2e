using System;
using System.Collections.Generic;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// Links transforms into a tree in which each node knows its parent and its children. Level is
    /// depth from the root, and nodes compare by that depth.
    /// </summary>
    internal class CSTPNode: IComparable<CSTPNode>
    {
        #region Private fields
        private CSTPNode _parent;
        #endregion
        public SRSTransform transform;
        public List<CSTPNode> childs = new List<CSTPNode>();

        public int Level
        {
            get {
                // Walks up the parent chain on each read. A root gives 0, and a grandchild gives
                // 2.
                if (_parent != null) return _parent.Level + 1;
                return 0;
            }
        }
        public CSTPNode Parent { get { return _parent; } }
        public CSTPNode(CSTPNode parent, SRSTransform currTransform)
        {
            _parent = parent;
            transform = currTransform;
        }

        public int CompareTo(CSTPNode other)
        {
            // Nodes at the same depth compare equal whatever their transforms are, so a sort only
            // orders by depth.
            if (Level < other.Level)
                return -1;
            else if (Level == other.Level)
                return 0;
            return 1;
        }
    }
}
