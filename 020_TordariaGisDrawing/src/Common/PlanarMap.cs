/*
 * Holds a map's shared state in protected fields that subclasses fill: legend, renderer, extent
 * and coordinate reference system. The public members read those fields directly rather than the
 * abstract hooks. The extent and projection setters refuse null, but the parameterless constructor
 * assigns nothing, so every field starts null.
 */
using System;

namespace Tordaria.Gis.Drawing.Common
{
    public abstract class PlanarMap
    {
        protected Legend _legend;
        protected Renderer _renderer;
        protected PlanarMapRegion _extent;
        protected CoordinateReferenceSystem _CoordinateReferenceSystem;

      public PlanarMap()
        {
        }
        protected abstract Legend mapLegend
        {
            get;
        }

        public Legend legend
        {
            get
            {
                return _legend;
            }
        }

        protected abstract Renderer mapCreateRenderer(Type geometryType);

        /// <summary>
        /// Returns the single stored _renderer whatever geometryType is passed; mapCreateRenderer
        /// is not consulted here.
        /// </summary>
        public Renderer createRenderer(Type geometryType)
        {
            return _renderer;
        }

        public PlanarMapRegion extent
        {
            get
            {
                return _extent;
            }
            set
            {
                // Once an extent has been assigned it can only be replaced, never cleared, since
                // null throws ArgumentException.
                if (value == null)
                {
                    throw new ArgumentException("invalid null reference extent", "extent");
                }
                _extent = value;
            }
        }

        public CoordinateReferenceSystem projectionCoordinateSystem
        {
            get
            {
                return _CoordinateReferenceSystem;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("invalid null reference object", "object");
                }
                _CoordinateReferenceSystem = value;

            }
        }

        protected abstract object mapDraw();

        public Object draw()
        {
            return null;
        }

    }
}
