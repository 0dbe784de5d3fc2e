using System;
using System.Collections.Generic;
using System.Data.Common;


namespace Tordaria.Gis.Drawing.Common
{
    /// <summary>
    /// Numeric values are fixed at 0 and 1; nodeType is compared against GroupNode to decide
    /// whether children may be added.
    /// </summary>
    public enum LegendNodeType
    {
        GroupNode = 0,
        DataNode = 1
    }

    /// <summary>
    /// A node in the legend tree: group nodes hold titled children, data nodes carry a data object
    /// and no child dictionary.
    /// </summary>
    public class LegendNode
    {

        protected string _title;
        protected LegendNodeType _nodeType;
        protected LegendNode _parent;
        protected Dictionary<string, LegendNode> _childNodes;

        public List<IRenderer> renderers;

        protected Object _data;
        public String description;

       protected internal LegendNode(LegendNode parent, string title)
        {
            _parent = parent;
            _nodeType = LegendNodeType.GroupNode;
            _title = title;

            // Only group nodes get a child dictionary, which insertNode relies on after its
            // node-type check.
            _childNodes = new Dictionary<string, LegendNode>(); ;
        
        }
        /// <summary>
        /// Data node: _nodeType keeps its default value, which is GroupNode (0), and _childNodes
        /// stays null, so insertNode on such a node passes the type check and then fails on the
        /// null dictionary.
        /// </summary>
        protected internal LegendNode(LegendNode parent, Object data)
        {
            _parent = parent;
             _data = data;
        }

        public LegendNode parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // The parent cannot be cleared through this setter, so a node removed with
                // removeNode keeps its old parent reference.
                if (value == null)
                {
                    throw new InvalidOperationException("error unsupported null now");
                }
                _parent = value;
            }
        }

        public LegendNodeType nodeType
        {
            get
            {
                return _nodeType;
            }
        }

        public string title
        {
            get
            {
                return _title;
            }
        }


        /// <summary>
        /// Adds newChild under this group, detaching it from any previous parent first; children
        /// are keyed by title, so a second child with the same title is refused.
        /// </summary>
        public LegendNode insertNode(LegendNode newChild)
        {
            if (_nodeType != LegendNodeType.GroupNode)
            {
                throw new InvalidOperationException("invalid command");
            }

            string key = newChild.title ?? Guid.NewGuid().ToString();
            LegendNode existing;
            if (_childNodes.TryGetValue(key, out existing) && existing != newChild)
                throw new ArgumentException("duplicate title");
            //try to "move" it if the newChild has been attached to another parent 
            if (newChild.parent != null)
            {
                // Detaching comes before Add so a node is never listed under two parents; a
                // duplicate title is refused above, before the node leaves its old parent.
                newChild.parent.removeNode(newChild);
            }
            _childNodes.Add(key, newChild);
            newChild.parent = this;

            return newChild;

        }


        /// <summary>
        /// Finds the child by reference rather than by title and returns it, or null if it is not a
        /// direct child.
        /// </summary>
        public LegendNode removeNode(LegendNode childToRemove)
        {

            foreach (KeyValuePair<string, LegendNode> n in _childNodes)
            {
                if (n.Value == childToRemove)
                {
                    _childNodes.Remove(n.Key);
                    // Returning right after Remove matters: going on enumerating a modified
                    // Dictionary would throw.
                    return childToRemove;
                }
            }

            return null;
        }

    }
}
