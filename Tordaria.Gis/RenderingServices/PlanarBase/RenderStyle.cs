/*
 * Describes one rendering style: a scale type, a scale range, an enabled flag that starts true,
 * and a set of named style components read by name through the indexer. VisualAttributes is
 * derived from the components and cached. Replacing Components through its setter drops the cache,
 * so the next read rebuilds it. HasVisualAttributes reads VisualAttributes, so its first use
 * triggers the build.
 */
using System;
using System.Collections.Generic;
namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class RenderStyle
    {
        protected StyleScaleType _styleScaleType;
        protected StyleScaleRange _styleScaleRange;
        protected StyleComponents _styleComponents;
        /// <summary>
        /// Null means not built yet or dropped; changing the current StyleComponents in place
        /// leaves it as it is, only the Components setter clears it.
        /// </summary>
        protected VisualAttributes _visualAttrCache;
        protected bool _enabled = true;

        public RenderStyle()
        {
            // Starts with an empty set, so VisualAttributes has a collection to loop over before
            // Components is assigned.
            _styleComponents = new StyleComponents();
        }

        public StyleScaleType StyleScaleType
        {
            get
            {
                return _styleScaleType;
            }
            set
            {
                _styleScaleType = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value; 
            }
        }
        public StyleScaleRange StyleScaleRange
        {
            get
            {
                return _styleScaleRange;
            }
            set
            {
                _styleScaleRange = value;
            }
        }
        public object this[string itemName]
        {
            get
            {
                return _styleComponents[itemName];
            }
        }
        public StyleComponents Components
        {
            get
            {
                return _styleComponents;
            }
            set
            {
                if (value == null)
                    throw new ArgumentException("Components null");
                _styleComponents = value;
                // Without this the next VisualAttributes read would still return the names taken
                // from the old components.
                _visualAttrCache = null;
            }
        }
        public virtual bool HasVisualAttributes
        {
            get
            {
                // With no SmartStyleComponent entries nothing is added, so this is false;
                // subclasses may override it.
                return (VisualAttributes.Count > 0);
            }
        }
        public VisualAttributes VisualAttributes
        {
            get
            {
                // Built on first read, and again after Components is replaced. Each SmartStyleComponent adds its
                // SourceAttributeName; components of other types add nothing.
                if (_visualAttrCache == null)
                {
                    _visualAttrCache = new VisualAttributes();
                    foreach (KeyValuePair<string, object> item in _styleComponents)
                        if (item.Value is SmartStyleComponent)
                            _visualAttrCache.Add(((SmartStyleComponent)item.Value).SourceAttributeName);
                }
                return _visualAttrCache;
            }
        }
    }
}
