/*
 * Abstract base for datum shifts that work in radians. transform converts a coordinate's lon and
 * lat from the input system's angular unit into radians, passes it to the subclass's transformN,
 * then converts the result into the output system's unit. IsInverse picks the direction: forward
 * reads in Source's unit and writes in Target's, inverse the reverse. Both Source and Target units
 * are cast to AngularUnit on every call.
 */
using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    [DataContract]
    public abstract class DatumTransform : InversibleParametricTransform
    {
        protected DatumTransform() : base()
        {
        }

        protected DatumTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, bool createInverse, TransformParameters parameters)
            : base(sourceCS, targetCS, distanceParamUnit, angularParamUnit, createInverse, parameters)
        {
            // Runs after the base constructor, so the transform is ready to use as soon as
            // construction finishes.
            this.UpdateTransform();
        }
        /// <summary>
        /// For example, with a degree unit whose RadiansPerUnit is about 0.01745, 10 degrees
        /// becomes about 0.1745 radians before transformN sees it. Z passes through unscaled.
        /// </summary>
        protected override void transform(Gis.Geometry.Support.ICoordinate coord)
        {
            if (!this.IsInverse)
            {
                //geodetics radians for lat and lon
                coord.lon *= _srcUnit.RadiansPerUnit;
                coord.lat *= _srcUnit.RadiansPerUnit;

                this.transformN(coord);

                //target cs unit
                coord.lon /= _trgtUnit.RadiansPerUnit;
                coord.lat /= _trgtUnit.RadiansPerUnit;
            }
            else
            {
                //geodetics radians for lat and lon
                coord.lon *= _trgtUnit.RadiansPerUnit;
                coord.lat *= _trgtUnit.RadiansPerUnit;

                this.transformN(coord);

                //source cs unit
                coord.lon /= _srcUnit.RadiansPerUnit;
                coord.lat /= _srcUnit.RadiansPerUnit;
            }


        }

        /// <summary>
        /// Receives lon and lat in radians and must leave them in radians, because the caller
        /// divides them by the output unit afterwards.
        /// </summary>
        protected abstract void transformN(Gis.Geometry.Support.ICoordinate coord);

        private AngularUnit _srcUnit { get { return (AngularUnit)Source.Unit; } }
        private AngularUnit _trgtUnit { get { return (AngularUnit)Target.Unit; } }

    }


}
