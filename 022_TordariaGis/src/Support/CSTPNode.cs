using System;
using System.Collections.Generic;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis.Support
{
    /// <summary>
    ///  Node used for searching a path of <see cref="SRSTransform" /> operations.
    /// </summary>
    internal class CSTPNode : IComparable<CSTPNode>
    {
        #region Fields

        /// <summary> child nodes</summary>
        public List<CSTPNode> childs = new List<CSTPNode>();
        /// <summary> This node's parent node</summary>
        private CSTPNode _parent = null;
        /// <summary> transformation defined by this node</summary>
        public SRSTransform transform;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// A null parent makes this a root at Level 0.
        /// </summary>
        public CSTPNode(CSTPNode parent, SRSTransform currTransform)
        {
            _parent = parent;
            transform = currTransform;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// gets the hierarchical level of this node
        /// </summary>
        public int Level
        {
            // Level is recomputed by walking up the parent chain on each call, so its cost grows
            // with depth. For example, a root's grandchild yields 2.
            get
            {
                if (_parent != null)
                {
                    return _parent.Level + 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary> gets this node's parent node</summary> 
        public CSTPNode Parent { get { return _parent; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// compares this with another node
        /// </summary>
        /// <param name="other"> the other node</param>
        /// <returns> an indicator for "is lower than", "is same as", "is higher than"</returns>
        public int CompareTo(CSTPNode other)
        {
            // Nodes are ordered only by depth, so siblings and any other nodes at the same level
            // compare as equal (0). A null other throws here.
            if (Level < other.Level)
            {
                return -1;
            }
            else if (Level == other.Level)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        #endregion Methods
    }
}
