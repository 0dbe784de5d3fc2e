/*
 * Builds the legend as a tree. Group nodes keep their children in a dictionary keyed by title,
 * while data nodes wrap an arbitrary object and can't take children. insertNode detaches a child
 * from its current parent before attaching it and setting its parent to the new node. removeNode
 * finds a child by reference, not by title.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Tordaria.Gis.Drawing
{
    public enum LegendNodeType
    {
        GroupNode,
        DataNode
    }

    public class LegendNode
    {
        String _title;
        LegendNodeType _nodeType;
        LegendNode _parent;
        Dictionary<string, LegendNode> _childNodes;
        public List<IRenderer> renderers; 
        Object _data;
        public String description;

        internal LegendNode(LegendNode parent, string title)
        {
            _parent = parent;
            _nodeType = LegendNodeType.GroupNode;
            _title = title;
            _childNodes = new Dictionary<string, LegendNode>();
        }
        /// <summary>
        /// The data-node constructor leaves _childNodes null, so insertNode throws on the type
        /// check and removeNode returns null at once.
        /// </summary>
        internal LegendNode(LegendNode parent, Object data)
        {
            _parent = parent;
            _nodeType = LegendNodeType.DataNode;
            _data = data;
        }
        public LegendNode parent
        {
            get { return _parent; }
            set { 
                // Null is rejected, so a node can't be detached through this setter.
                if (value == null) throw new InvalidOperationException("error unsupported null now");
                _parent = value; }
        }

        public LegendNodeType nodeType
        {
            get{return _nodeType;}
        }

        public String title
        {
            get { return _title; }
        }

        
        public LegendNode insertNode(LegendNode newChild)
        {
            if (_nodeType != LegendNodeType.GroupNode)
                throw new InvalidOperationException("invalid command");
            // Data nodes have a null title, so each one gets a fresh GUID key and never clashes
            // with a sibling.
            string key = newChild.title ?? Guid.NewGuid().ToString();
            LegendNode existing;
            // Re-inserting the same node under the same parent passes this check; it is then
            // removed and added again under the same key.
            if (_childNodes.TryGetValue(key, out existing) && existing != newChild)
                throw new ArgumentException("duplicate title");
            if (newChild.parent != null)
                newChild.parent.removeNode(newChild);
            _childNodes.Add(key, newChild);
            newChild.parent = this;
            return newChild;
        }

        public LegendNode removeNode(LegendNode childToRemove)
        {
            if (_childNodes == null)
                return null;

            foreach (KeyValuePair<string, LegendNode> kvp in _childNodes)
            {
                if (kvp.Value == childToRemove)                
                {
                    LegendNode value = childToRemove;
                    // Returning straight after Remove stops the foreach before it reads the
                    // changed dictionary again.
                    _childNodes.Remove(kvp.Key);
                    return value;
                }
            }

            return null;
        }
    }
}
