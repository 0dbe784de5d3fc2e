/*
 * A chain of Arc and LineString parts joined end to end, none of them closed on itself.
 */
using System;

namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// Summary description for Path.
    /// </summary>
    public class Path : GeometryCollection
    {
        public Path()
            : base()
        {
            typeLimits = new Type[] { typeof( Arc ),
                                         typeof(LineString)};
        }
        /// <summary>
        /// Rejects a part whose start equals its end. After the first part, it also rejects any
        /// part whose start does not equal the last part's end, compared in the last part's
        /// dimension. A non-Curve argument fails at the cast.
        /// </summary>
        public override void Add(GeometryBase oGeom)
        {
            Curve crv = (Curve)oGeom;
            if (crv.coordList.startPoint.Equals(crv.coordList.endPoint, crv.coordList.dimension))
                throw
                    new System.ArgumentException(
                        "can't add geometry which startPoint = endPoint (enclosed)");
            if (Count == 0)
                base.Add(oGeom);
            else
            {
                crv = (Curve)this[Count-1];
                if (!crv.coordList.endPoint.Equals(((Curve)oGeom).coordList.startPoint,crv.coordList.dimension))
                throw
                    new System.ArgumentException(
                        "can't add geometry which startPoint don't match polylineGeometry last component endPoint");
            base.Add(oGeom);
            }
        }
    }
}
