/*
 * Declares a map's public surface: its legend, per-geometry-type renderers, a settable extent and
 * projection, and a draw call.
 */
using System;

namespace Tordaria.Gis.Drawing.Common
{
    public interface IPlanarMap
    {
        Legend legend
        {
            get;
        }
        Renderer createRenderer(Type geometryType);

        PlanarMapRegion extent
        {
            get;
            set;
        }

        Object projectionCoordinateSystem
        {
            get;
            set;
        }
        Object draw();
    }
}
