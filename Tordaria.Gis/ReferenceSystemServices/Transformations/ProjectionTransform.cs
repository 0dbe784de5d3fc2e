using System;
using System.Runtime.Serialization;

using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// Base of the map projections. Going forward a projection turns projected coordinates into
    /// geographic ones; the inverse projects geographic coordinates.
    /// </summary>
    [DataContract(Name = "TRANSFORM")]
    public abstract class ProjectionTransform : SRSTransform
    {
        protected const double D2R = Math.PI / 180;

        protected ProjectedCoordinateSystem _projCS;
        protected DistanceUnit _projectedUnit;
        protected AngularUnit _geographicUnit;
        protected TransformParameters _parameters;

        /// <summary>
        /// Projection classes that Create can pick from.
        /// </summary>
        private static readonly Type[] _projections = { typeof(KrovakProjection), typeof(EquirectangularProjection) };

        protected ProjectionTransform() { }

        /// <summary>
        /// Source is the projected system and target its geographic system; with inverse set the
        /// two change places.
        /// </summary>
        protected ProjectionTransform(ProjectedCoordinateSystem projCS, bool inverse)
            : base(inverse ? projCS.GeographicCoordinateSystem : projCS,
                   inverse ? projCS : projCS.GeographicCoordinateSystem)
        {
        }

        /// <summary>
        /// The axes the projection's own formulas use: X east, Y north.
        /// </summary>
        public virtual AxisList Axes
        {
            get
            {
                AxisList list = new AxisList();
                list.Add(new Axis("X", Axis.East));
                list.Add(new Axis("Y", Axis.North));
                return list;
            }
        }

        public abstract void GeographicToProjected(ICoordinate lonlat);

        public abstract void ProjectedToGeographic(ICoordinate coord);

        /// <summary>
        /// Takes the projected system, the direction and the units from Source and Target. A
        /// geographic system with no unit is read in degrees.
        /// </summary>
        public override void UpdateTransform()
        {
            _isInverse = !(Source is ProjectedCoordinateSystem);
            _projCS = (ProjectedCoordinateSystem)(_isInverse ? Target : Source);
            if (_projCS == null)
                return;
            _projectedUnit = _projCS.Unit as DistanceUnit;
            _geographicUnit = (_projCS.GeographicCoordinateSystem.Unit as AngularUnit) ?? AngularUnit.Degrees;
            _parameters = _projCS.Projection.Parameters;
        }

        protected override void updateTransform()
        {
        }

        protected override bool graphCompleted()
        {
            return true;
        }

        protected override void transform(ICoordinate coord)
        {
            if (_isInverse)
                GeographicToProjected(coord);
            else
                ProjectedToGeographic(coord);
        }

        public override bool IsInversible
        {
            get { return true; }
        }

        /// <summary>
        /// Creates the projection named by the system's Projection.ClassName (see ProjectionNames
        /// of each projection class); null when no class has that name. Where the system's axes
        /// differ from the projection's own, an XYQuadrantTransform is chained before (or, for
        /// the inverse, after) the projection.
        /// </summary>
        public static SRSTransform Create(ProjectedCoordinateSystem pcs, bool inverse)
        {
            foreach (Type type in _projections)
            {
                string[] names = (string[])type.GetProperty("ProjectionNames").GetValue(null, null);
                if (Array.IndexOf(names, pcs.Projection.ClassName.ToLower()) < 0)
                    continue;

                ProjectionTransform temp = (ProjectionTransform)Activator.CreateInstance(type);
                if (temp.Axes.EqualParams(pcs.Axes, CsCompareType.CompareAllParams) && pcs.Axes.EqualParams(temp.Axes, CsCompareType.CompareAllParams))
                    return (SRSTransform)Activator.CreateInstance(type, pcs, inverse);

                ProjectedCoordinateSystem projCS = (ProjectedCoordinateSystem)pcs.Clone();
                projCS.Axes = temp.Axes;
                SRSTransform projection = (SRSTransform)Activator.CreateInstance(type, projCS, inverse);
                TransformList tl = new TransformList();
                if (inverse)
                {
                    XYQuadrantTransform axes = XYQuadrantTransform.Create(projCS, pcs);
                    if (axes == null)
                        return null;
                    tl.Add(projection);
                    tl.Add(axes);
                    return new ChainedTransform(projection.Source, pcs, tl);
                }
                else
                {
                    XYQuadrantTransform axes = XYQuadrantTransform.Create(pcs, projCS);
                    if (axes == null)
                        return null;
                    tl.Add(axes);
                    tl.Add(projection);
                    return new ChainedTransform(pcs, projection.Target, tl);
                }
            }
            return null;
        }
    }
}
