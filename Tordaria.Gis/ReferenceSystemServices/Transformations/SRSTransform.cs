using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// SRSTransform base class from which concrete classes that provide specific types of transformations are created
    /// </summary>
	[DataContract(Name = "TRANSFORM")]
    [KnownType(typeof(ProjectedCoordinateSystem))]
    [KnownType(typeof(GeocentricCoordinateSystem))]
    [KnownType(typeof(GeographicCoordinateSystem))]
    public abstract class SRSTransform
    {
        protected CoordinateSystem _sourceCS;
        protected CoordinateSystem _targetCS;
        private Metadata _metadata;
        protected bool _isInverse = false;

        public abstract bool IsInversible { get; }
        
        /// <summary>
        /// Creates a transform that is inverse to current transform
        /// </summary>
        public abstract SRSTransform Inverse();

        public abstract Dimension TransformDimension { get; }
        
        /// <summary>
        /// Transforms a coordinate of type ICoordinate
        /// </summary>
        /// <param name="coord">coordinate to be transformed</param>
        protected abstract void transform(ICoordinate coord);
        
        /// <summary>
        /// Updates the graph when source or target SRS or the transform parameters are changed
        /// </summary>
        protected abstract void updateTransform();

        /// <summary>
        /// Verifies if all the trasnform rules are completed, so that the transform can be performed
        /// </summary>
        /// <returns></returns>
        protected abstract bool graphCompleted();


        /// <summary>
        /// Transforms a bouding box
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        public BoundingBox TransformBox(BoundingBox box)
        {
            // A null box yields null rather than an exception.
            if (box == null) return null;
            // All four corners are transformed, not only Min and Max, because a flip or swap can
            // move the extremes to other corners. For example, with FlipX the box (0,0)-(2,1) has
            // corners (0,0), (-2,1), (0,1) and (-2,0), so the former Min becomes the largest X.
            CoordinateList coordList = new CoordinateList(4, Dimension.dim3D);
            coordList[0] = Transform(box.Min);
            coordList[1] = Transform(box.Max);
            // These are the two corners not stored in the box: (min X, max Y) and (max X, min Y).
            coordList[2] = Transform(new CoordStruct(box.Min.X, box.Max.Y));
            coordList[3] = Transform(new CoordStruct(box.Max.X, box.Min.Y));

            // The envelope of all four transformed corners gives the new Min and Max. Under a
            // swap, (0,0)-(2,1) becomes (0,0)-(1,2).
            return coordList.getEnvelope();
        }

        /// <summary>
        /// Transforms an instance of GeometryBase (Point, LineString, LinearRing, Polygon, MultiPoint, MultiLineString, MultiPolygon, Grid)
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public GeometryBase Transform(GeometryBase g)
        {
            // The first matching type wins, so a type deriving from one earlier in the list takes
            // that branch. Any type not listed throws ArgumentException.
            if (g == null) return null;
            if (g is Point) return TransformPoint(g as Point);
            if (g is LineString) return TransformLineString(g as LineString);
            if (g is Polygon) return TransformPolygon(g as Polygon);
            if (g is MultiPoint) return TransformMultiPoint(g as MultiPoint);
            if (g is MultiLine) return TransformMultiLine(g as MultiLine);
            if (g is MultiArea) return TransformMultiPolygon(g as MultiArea);
            if (g is Grid) return TransformGrid(g as Grid);
            if (g is LineRing) return TransformLinearRing(g as LineRing);
            if (g is Arc) { Transform(((Arc)g).coordList); return g; }
            // Paths, path rings, collections of labels and plain collections: element by element.
            if (g is GeometryCollection) { TransformGeometryCollection(g as GeometryCollection); return g; }
            else throw new ArgumentException("Could not transform geometry type '"+g.GetType().ToString()+"'");
        }


        /// <summary>
        /// Transforms a Point
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Point TransformPoint(Point p)
        {
            // The point is changed in place and the same instance is returned. Unlike
            // Transform(GeometryBase), p must not be null.
            Transform(p.Origin);
            return p; 
        }
        
       /// <summary>
       /// Transforms a LineString
       /// </summary>
       /// <param name="l"></param>
       /// <returns></returns>
        public LineString TransformLineString(LineString l)
        {
            // The line's coordinate list is overwritten in place.
            Transform(l.coordList);
            return l;
        }

        /// <summary>
        /// Transformes a LinearRing
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public LineRing TransformLinearRing(LineRing r)
        {
          Transform(r.coordList);
          return r;
        }

        /// <summary>
        /// Transformes a Polygon
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Polygon TransformPolygon(Polygon p)
        {
          // Every ring of the polygon is transformed in place, holes included.
          foreach (GeometryBase ring in p)
            Transform(ring);
          return p; 
        }

      /// <summary>
      /// Transformes a MultiPoint
      /// </summary>
      /// <param name="points"></param>
      /// <returns></returns>
        public MultiPoint TransformMultiPoint(MultiPoint points)
        {
          foreach (Point p in points)
            Transform(p.Origin);
          return points;
        }

        /// <summary>
        /// Transformes a MultiLineString
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public MultiLine TransformMultiLine(MultiLine lines)
        {
          foreach (LineString l in lines)
            Transform(l.coordList);
          return lines;
        }

        /// <summary>
        /// Transformes a MultiPolygon
        /// </summary>
        /// <param name="polys"></param>
        /// <returns></returns>
        public MultiArea TransformMultiPolygon(MultiArea polys)
        {
          foreach (Polygon p in polys)
            TransformPolygon(p);
          return polys;
        }

      /// <summary>
      /// Transforms each geometry in the GeometryCollection
      /// </summary>
      /// <param name="geoms"></param>
        public void TransformGeometryCollection(GeometryCollection geoms)
        {
            // Each element goes through the type dispatch. If an element throws, the elements
            // before it stay transformed and the rest do not.
            foreach (GeometryBase geom in geoms)
            {
                Transform(geom);
            }
        }

        /// <summary>
        /// Transforms a grid (still not implemented, the grid is returned unchanged)
        /// </summary>
        /// <param name="geom"></param>
        /// <returns></returns>
        public Grid TransformGrid(Grid geom)
        {
            return geom;
        }
   
        #region constructor
        /// <summary>
        /// Empty constructor
        /// </summary>
        protected SRSTransform() { }

        /// <summary>
        /// Constructor with source and target CoordinateSystem
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        protected SRSTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            // Both systems are required here, although the property setters accept null later.
            if (sourceCS == null || targetCS == null) throw new ArgumentException("source or target CS is null");
            _sourceCS = sourceCS;
            _targetCS = targetCS;
            // This runs from the base constructor, before any derived constructor body. A derived
            // updateTransform can only see state set by field initializers, and any parameters or
            // flags assigned later need another call.
            UpdateTransform();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Every assignment re-prepares the transform. Assigning null leaves IsValid false, so the
        /// preparation is skipped.
        /// </summary>
        [DataMember(Name="SRC")]
        public virtual CoordinateSystem Source
        {
            get { return _sourceCS; }
            set {
                _sourceCS = value;
                UpdateTransform(); 
            }
        }

        [DataMember(Name = "TARGET")]
        public virtual CoordinateSystem Target
        {
            get
            {
                return _targetCS;
            }
            set
            {
                _targetCS = value;
                UpdateTransform();
                
            }
        }

        /// <summary>
        /// Descriptive only; changing it does not re-prepare the transform.
        /// </summary>
        [DataMember(Name = "INFO")]
        public Metadata Metadata
        {
            get { return _metadata; }
            set {
                _metadata = value;
            }
        }
        
        public virtual bool IsInverse
        {
            get { return _isInverse; }
            // Only subclasses set the direction, usually from their constructors.
            protected set { _isInverse = value; }
        }

        #endregion

        #region public methods
        
        /// <summary>
        /// Transforms a Coordinate object.
        /// </summary>
        /// <param name="coord">Coordinate that will be transformed.</param>
        public virtual void Transform(Coordinate coord)
        {
            // Coordinate is passed to the same in-place transform as any ICoordinate.
            transform(coord);
        }


        /// <summary>
        /// Transforms an ICoordinate.
        /// </summary>
        /// <param name="coord">Coordinate that will be transformed.</param>
        public virtual void Transform(ICoordinate coord)
        {
            transform(coord);
        }

        /// <summary>
        /// Transforms a list of ICoordinate.
        /// </summary>
        /// <param name="coordList">List of coordinates.</param>
        public virtual void Transform(CoordinateList coordList)
        {
            // Each coordinate of the list is modified in place; an empty list is left as is.
            foreach (ICoordinate coord in coordList)
                transform(coord);
        }

        /// <summary>
        /// Transforms a CoordStruct.
        /// </summary>
        /// <param name="point">Point that will be transformed.</param>
        /// <returns>Transformed point.</returns>
        public virtual CoordStruct Transform(CoordStruct point)
        {
            // The values are copied into a Coordinate so the ICoordinate-based transform can run.
            // All three ordinates, Z included, are copied back, and the modified point is
            // returned.
            Coordinate c = new Coordinate(point.X, point.Y, point.Z);
            transform(c);
            point.X = c.X;
            point.Y = c.Y;
            point.Z = c.Z;
            return point;
        }

        /// <summary>
        /// Transforms a PointD.
        /// </summary>
        /// <param name="point">Point that will be transformed.</param>
        /// <returns>Transformed point.</returns>
        public virtual PointD Transform(PointD point)
        {
            Coordinate c = new Coordinate(point.X, point.Y, point.Z);
            transform(c);
            return new PointD(c.X, c.Y) { Z = c.Z };
        }

        /// <summary>
        /// Prepares the transform when source, target and transform rules are complete
        /// </summary>
        public virtual void UpdateTransform()
        {
            // If source, target or rules are incomplete, this does nothing and keeps whatever
            // state the last successful preparation left.
            if (IsValid())
            {
                updateTransform();
            }
        }


        /// <summary>
        /// Converts an angle in radians to degrees.
        /// </summary>
        public static double radians2Degrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        /// <summary>
        /// Converts an angle in degrees to radians.
        /// </summary>
        public static double degrees2Radians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public bool IsValid()
        {
            // Source and Target are read through the virtual properties, so overrides in
            // subclasses apply.
            return (Source != null && Target != null && graphCompleted());
        }

        #endregion
    }
     
    
    /// <summary>
    /// SRSTransform class with IsInverse
    /// </summary>
    [DataContract(Name = "TRANSFORM")]
    public abstract class InversibleTransform : SRSTransform
    {
        #region constructor
        /// <summary>
        /// Empty constructor
        /// </summary>
        protected InversibleTransform() { }

        /// <summary>
        /// Constructor with source and target CoordinateSystem
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        /// <param name="isInverse"></param>
        public InversibleTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, bool isInverse)
            : base(sourceCS, targetCS)
        {
            // The base constructor already prepared the transform before IsInverse was set, so it
            // is prepared again here so that the preparation sees the flag.
            IsInverse = isInverse;
            UpdateTransform();
        }
        #endregion
        
        //*******Overrides SRSTransform Abtract Methods*********
        /// <summary>
        /// Indicates whether the transform is prepared to have its values inverted (true) or not (false)
        /// </summary>
        public override bool IsInversible
        {
            get { return true; }
        }
    }

    
    /// <summary>
    /// SRSTransform class for parametric transformation with no IsInverse
    /// </summary>
    [DataContract(Name = "TRANSFORM")]
    public abstract class ParametricTransform : SRSTransform
    {
        private TransformParameters _parameters;
        private DistanceUnit _distanceParamUnit;
        private AngularUnit _angularParamUnit;

        #region constructor
        /// <summary>
        /// Empty constructor
        /// </summary>
        protected ParametricTransform() 
        {
            // Starting with an empty parameter set lets callers add entries to Parameters without
            // assigning it first.
            _parameters = new TransformParameters();
        }

        /// <summary>
        /// Constructor with source and target CoordinateSystem
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        protected ParametricTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, TransformParameters parameters)
            : base(sourceCS, targetCS)
        {
            // Each setter below re-runs preparation once its value is non-null. The base
            // constructor has already run it with no parameters or units, when it could not
            // complete.
            Parameters = parameters;
            DistanceParameterUnit = distanceParamUnit;
            AngularParameterUnit = angularParamUnit;
        }
        #endregion

        #region protected methods
        protected abstract bool parametersValid(); 
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the value of TransformParameters dictionary for the transform
        /// </summary>
        [DataMember(Name = "PARAMS")]
        public virtual TransformParameters Parameters
        {
            get { return _parameters; }
            set 
            {
                _parameters = value; 
                // Null is stored but does not trigger preparation.
                if (value != null) UpdateTransform();
            }
        }

        /// <summary>
        /// Gets or sets the DistanceUnit used in Transform Parameters
        /// </summary>
        [DataMember(Name = "PARAM_DIST_UNIT")]
        public DistanceUnit DistanceParameterUnit
        {
            get
            {
                return _distanceParamUnit;
            }
            set
            {
                _distanceParamUnit = value;
                if (value != null) UpdateTransform();
            }
        }

        /// <summary>
        /// Gets or sets the AngularUnit used in Transformation Parameters
        /// </summary>
        [DataMember(Name = "PARAM_ANGULAR_UNIT")]
        public AngularUnit AngularParameterUnit
        {
            get
            {
                return _angularParamUnit;
            }
            set
            {
                _angularParamUnit = value;
                if (value != null) UpdateTransform();
            }
        }
        #endregion

        /// <summary>
        /// Verifies if all the transform rules are completed, so the transform can be performed. For parametric transform 
        /// the angle and distance units must be defined, and the parameters must be valid
        /// </summary>
        /// <returns></returns>
        protected override bool graphCompleted()
        {
            // Both parameter units and valid parameters are required before preparation runs.
            return (AngularParameterUnit != null && DistanceParameterUnit != null
                && parametersValid());
        }

    }
    
    /// <summary>
    /// parametric transform with IsInverse
    /// </summary>
    [DataContract(Name = "TRANSFORM")]
    public abstract class InversibleParametricTransform : ParametricTransform
    {
        #region constructor
        /// <summary>
        /// Empty constructor
        /// </summary>
        protected InversibleParametricTransform() { }

        /// <summary>
        /// Constructor with source and target CoordinateSystem
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        /// <param name="createInverse"></param>
        protected InversibleParametricTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, bool createInverse, TransformParameters parameters)
            : base(sourceCS, targetCS, distanceParamUnit, angularParamUnit, parameters)
        {
            // Preparation already ran in the base constructor before this flag was set, so it is
            // run again here so that the preparation sees the flag.
            IsInverse = createInverse;
            UpdateTransform();
        }
        #endregion

        //*******Overrides SRSTransform Abtract Methods*********
        /// <summary>
        /// Indicates whether the transform is prepared to have its values inverted (true) or not (false)
        /// </summary>
        public override bool IsInversible
        {
            get { return true; }
        }
    }
}
