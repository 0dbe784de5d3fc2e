using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// Implements coordinate system transformation between the same coordinate systems
    /// </summary>
    public class VoidTransform : SRSTransform
    {
        /// <summary>
        /// Only an exact match in type and parameters is accepted, so every method here can leave
        /// coordinates unchanged.
        /// </summary>
        public VoidTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS) : base(sourceCS, targetCS)
        {
            if (sourceCS.GetType() != targetCS.GetType())
                throw new ArgumentException("invalid operation, source and target Coordinate systems are not of same type");

            // The false flag makes the comparison strict. Coordinate systems that differ only in
            // storage units are rejected here and go to MeasureUnitTransform instead.
            if (!sourceCS.EqualParams(targetCS, CsCompareType.CompareAllParams))
                throw new ArgumentException("invalid operation, source and target Coordinate systems are not exactly same");

            Metadata = new Metadata("storage units transformation", "none", -1, "", "", "provides storage unit transformation between exactly same Coordinate systems with different storage units");
        }

        public override bool IsInversible
        {
            get { return true; }
        }

        public override SRSTransform Inverse()
        {
            return new VoidTransform(Target, Source);
        }

        public override Dimension TransformDimension
        {
            get { return Dimension.dim3D; }
        }

        protected override void transform(ICoordinate coord)
        {
            // nothing to do here
        }

        protected override void updateTransform()
        {
        }

        protected override bool graphCompleted()
        {
            return true;
        }

        public override void Transform(CoordinateList coordList)
        {
            // nothing to do here
        }

        public override void Transform(Coordinate point)
        {
            // nothing to do here
        }

        /// <summary>
        /// The same instance is returned, not a copy.
        /// </summary>
        public override PointD Transform(PointD point)
        {
            return point;
        }
    }
}
