/*
 * Declares the renderer contract, drawing a geometry for a map with a Style, and a base class that
 * stores both. The constructor and the setters refuse null with ArgumentException. Style's
 * constructor accepts a file name but keeps nothing from it.
 */
using System;

namespace Tordaria.Gis.Drawing.Common
{
    public class Style
    {
        public Style(String fileName) {
        }
    }
    public interface IRenderer
    {
        void drawGeometry(Object geometry);

        PlanarMap map
        {
            get;
            set;
        }
        Style style
        {
            get;
            set;
        }

    }
    public abstract class Renderer : IRenderer
    {
        protected PlanarMap _map;
        protected Style _style;

        /// <summary>
        /// Because the map must be given at construction and its setter refuses null, map is never
        /// null on a constructed renderer. style stays null until it is assigned.
        /// </summary>
        public Renderer(PlanarMap map)
        {
            if (map == null)
            {
                throw new ArgumentException("invalid null map", "map");
            }
            _map = map;
        }
        public abstract void drawGeometry(Object geometry);

        protected abstract PlanarMap mapMap
        {
            get;
            set;
        }

        public PlanarMap map
        {
            get {
                return _map;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("invalid null map", "map");
                }

                _map = value;
            }
        }

        protected abstract Style mapStyle
        {
            get;
            set;
        }
        /// <summary>
        /// This reads and writes _style directly; the abstract mapStyle is neither called nor
        /// required to agree with it.
        /// </summary>
        public Style style
        {
            get
            {
                return _style;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("invalid null style", "style");
                }
                _style = value;
            }
        }

    }
}
