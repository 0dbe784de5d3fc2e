/*
 * Rescales X and Y by one factor to move coordinates between two coordinate systems of the same
 * type that differ only in storage unit. updateTransform derives the factor from metres per unit
 * for distance units, or radians per unit otherwise, and inverts it for the inverse direction.
 * validataSourceAndTarget rejects pairs of different types or identical parameters, then
 * recomputes. Both transform entry points multiply in place by the cached _ratio.
 */
namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
#pragma warning disable 1591

    using System;

    using Tordaria.Gis.Geometry.Support;

    public class MeasureUnitTransform : InversibleTransform
    {

        /// <summary>
        /// Factor from source units to target units, already inverted when _isInverse is set.
        /// </summary>
        private double _ratio;
        public MeasureUnitTransform()
        {
        }
        public MeasureUnitTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS)
            : this(sourceCS, targetCS, false)
        {
        }
        public MeasureUnitTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, bool isInverse)
            : base(sourceCS,targetCS,isInverse)
        {
            // Set before validation and UpdateTransform run, so the ratio is computed for the
            // requested direction.
            this._isInverse = isInverse;

            this.validataSourceAndTarget(sourceCS, targetCS);
            this._sourceCS = sourceCS;
            this._targetCS = targetCS;

            this.UpdateTransform();
        }
        #region properties
        public override CoordinateSystem Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                // Validation runs only when both sides are known; assigning null skips it.
                if (this._targetCS != null && value != null)
                {
                    this.validataSourceAndTarget(value, this._targetCS);
                }
                base.Source = value;
            }
        }
        public override CoordinateSystem Target
        {
            get
            {
                return base.Target;
            }
            set
            {
                if (value != null && this._sourceCS != null)
                {
                    this.validataSourceAndTarget(this._sourceCS, value);
                }
                base.Target = value;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// With _ratio 0.3048, the point (10, 20) becomes (3.048, 6.096).
        /// </summary>
        protected override void transform(ICoordinate point)
        {
            point.X *= this._ratio;
            point.Y *= this._ratio;
        }

        public override Tordaria.Gis.Geometry.Support.PointD Transform(PointD point)
        {
            point.X *= this._ratio;
            point.Y *= this._ratio;

            return point;
        }
        /// <summary>
        /// Throws when the systems differ in type or are equal in all parameters, since then no
        /// unit change is left to apply.
        /// </summary>
        private void validataSourceAndTarget(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            if (sourceCS.GetType() != targetCS.GetType())
            {
                throw new ArgumentException("invalid operation, source and target Coordinate systems are not of same type");
            }
            if (sourceCS.EqualParams(targetCS, CsCompareType.CompareAllParams))
            {
                throw new ArgumentException("invalid operation, source and target Coordinate systems are exactly same");
            }
            this.UpdateTransform();
        }
        /// <summary>
        /// Reports true unconditionally, as the transform is a single scaling step.
        /// </summary>
        protected override bool graphCompleted()
        {
            return true;
        }

        protected override void updateTransform()
        {
            // With either system missing, _ratio keeps its previous value.
            if (this._sourceCS == null || this._targetCS == null)
            {
                return;
            }
            // Exact type match: any unit that is not exactly DistanceUnit is cast to AngularUnit.
            // From feet (0.3048 metres per unit) to metres (1), the ratio is 0.3048.
            if (this.Source.Unit.GetType() == typeof(DistanceUnit))
            {
                this._ratio = ((DistanceUnit)this.Source.Unit).MetersPerUnit / ((DistanceUnit)this.Target.Unit).MetersPerUnit;
            }
            else
            {
                this._ratio = ((AngularUnit)this.Source.Unit).RadiansPerUnit / ((AngularUnit)this.Target.Unit).RadiansPerUnit;
            }
            // Inverse direction: 0.3048 becomes about 3.2808.
            if (this._isInverse)
            {
                this._ratio = 1 / this._ratio;
            }
            this.Metadata = new Metadata("storage units transformation", "none", -1, "", "", "provides storage unit transformation between exactly same Coordinate systems with different storage units");
        }

        public override SRSTransform Inverse()
        {
            // Same systems with the flag flipped; the source and target are not swapped.
            return new MeasureUnitTransform(this._sourceCS, this._targetCS, !this._isInverse);
        }

        public override Dimension TransformDimension
        {
            get
            {
                return Dimension.dim2D;
            }
        }

        #endregion

    }
#pragma warning restore 1591

}
