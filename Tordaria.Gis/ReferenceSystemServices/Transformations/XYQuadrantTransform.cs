/*
 * Swaps and/or negates the X and Y values of coordinates moving between two projected coordinate
 * systems that differ only in axis order or direction. Which operations apply depends only on
 * which of the keys SwapXY, FlipX and FlipY are present in Parameters. updateTransform turns those
 * keys into three flags, and transform then changes each coordinate in place, swapping first and
 * negating second. Whenever both systems are set, they are checked to be projected, of the same
 * runtime type and equal apart from axis orientation. Create reads the X and Y axes of both
 * systems and builds a transform with the keys it needs, or returns null when no supported layout
 * matches.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// Tranform Class that provides transformations for projected Coordinate Systems that have same datum, same geodetic transform same datum parameters,
    /// same geoid, same projection and same projection parameters. At this time they may have different axes orientation or direction
    /// (ex. one with axes XY, other with axes YX, or one with axes XY the other with -X -Y)
    /// </summary>
    [DataContract]
    public class XYQuadrantTransform : InversibleParametricTransform
    {
        /// <summary>
        /// These flags start false and are only ever set to true, in updateTransform. transform
        /// reads them for every coordinate.
        /// </summary>
        protected bool _SwapXY = false;
        protected bool _FlipX = false;
        protected bool _FlipY = false;
        /// <summary>
        /// XYQuadrantTransform empty constructor
        /// </summary>
        public XYQuadrantTransform()
        {
            this.Metadata = new Metadata("X, Y Quadrant transform","none", -1, "", "", "provides transformation between exactly same Coordinate systems with different x,y axis order and / or direction");
        }
        /// <summary>
        /// XYQuadrantTransform constructor with source and target Coordinate Systems and parameters
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        /// <param name="parameters"></param>
        public XYQuadrantTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, TransformParameters parameters)
            : this(sourceCS, targetCS, false, parameters)
        {
            
        }

        /// <summary>
        /// XYQuadrantTransform constructor with source and target Coordinate Systems and parameters
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        /// <param name="createInverse"></param>
        /// <param name="parameters"></param>
        public XYQuadrantTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, bool createInverse, TransformParameters parameters)
            : base(sourceCS, targetCS, null, null, createInverse, parameters)
        {
            // The base constructor stores source and target without going through the overridden
            // setters, so the compatibility check runs here. An empty parameter set is then
            // rejected with ArgumentException.
            validataSourceAndTarget(sourceCS, targetCS);
            if (Parameters.Count < 1)
                throw new ArgumentException("XYQuadrantTransform requires at least 1 paremater");
            this.Metadata = new Metadata("X, Y Quadrant transform", "none", -1, "", "", "provides transformation between exactly same Coordinate systems with different x,y axis order and / or direction");
        }

        /// <summary>
        /// XYQuadrantTransform constructor with source and target Coordinate Systems and parameters
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        /// <param name="parameters"></param>
        public XYQuadrantTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, params XParam[] parameters) 
            : this(sourceCS, targetCS, false, parameters)
        {
 
        }

        /// <summary>
        /// XYQuadrantTransform constructor with source and target Coordinate Systems and parameters
        /// </summary>
        /// <param name="sourceCS"></param>
        /// <param name="targetCS"></param>
        /// <param name="createInverse"></param>
        /// <param name="parameters"></param>
        public XYQuadrantTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, bool createInverse, params XParam[] parameters)
            : this(sourceCS, targetCS, createInverse, new TransformParameters(parameters))
        {
 
        }

        
        /// <summary>
        /// A new source is checked against the current target only when both are non-null. A
        /// rejected value throws before base.Source runs, so the old source is kept. The base
        /// setter then reruns UpdateTransform.
        /// </summary>
        [DataMember( Name = "SRC")]
        public override CoordinateSystem Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                if ((Target != null) && (value != null))
                    validataSourceAndTarget(value, Target);

                base.Source = value;
            }
        }
        
        /// <summary>
        /// Same rule as Source: the check runs only when both systems are present, and the base
        /// setter then reruns UpdateTransform.
        /// </summary>
        [DataMember( Name = "TARGET")]
        public override CoordinateSystem Target
        {
            get
            {
                return base.Target;
            }
            set
            {
                if ((value != null) && (Source != null))
                    validataSourceAndTarget(Source, value);
                base.Target = value;
            }
        }
        
        /// <summary>
        /// The swap comes before the flips. For example, (3, 5) with SwapXY and FlipX becomes (5,
        /// 3) and then (-5, 3). With all three flags it becomes (-5, -3). Z is never touched.
        /// </summary>
        protected override void transform(ICoordinate c)
        {
            double ord;

            if (_SwapXY)
            {
                ord = c.Y;
                c.Y = c.X;
                c.X = ord;
            }

            if (_FlipX)
                c.X *= -1;

            if (_FlipY)
                c.Y *= -1;
        }

        /// <summary>
        /// A null on either side passes silently, so the setters can assign one system at a time.
        /// Subclasses of ProjectedCoordinateSystem are only accepted in pairs of the same exact
        /// type. EqualParams is told to skip axis orientation, because that is the one difference
        /// this transform handles.
        /// </summary>
        private void validataSourceAndTarget(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            if (sourceCS == null || targetCS == null)
                return;

            if (!((sourceCS is ProjectedCoordinateSystem)) || !((targetCS is ProjectedCoordinateSystem)))
                throw new ArgumentException("invalid operation, source and target coordinate systems must be " + typeof(ProjectedCoordinateSystem).ToString());

            if (sourceCS.GetType() != targetCS.GetType())
                throw new ArgumentException("invalid operation, source and target Coordinate systems are not of same type");

            if (!sourceCS.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation))
                throw new ArgumentException("invalid operation, source and target Coordinate systems are not exactly same");
        }

        /////// ****** IMPLEMENTATION OF ABSTRACT METHODS ***********


        /// <summary>
        /// Overrides the abstract method. Checks if parameters are differnent from default values
        /// </summary>
        /// <returns></returns>
        protected override bool parametersValid()
        {
            // Only the presence of a key counts. Its value is never read, so Create can store 0
            // and still turn the operation on.
            return Parameters != null && (Parameters.ContainsKey("SwapXY") || Parameters.ContainsKey("FlipX") || Parameters.ContainsKey("FlipY")); 
        }

        /// <summary>
        /// The unit check from ParametricTransform is replaced here because every constructor of
        /// this class passes null distance and angular units. The parameter keys alone decide
        /// whether the transform is ready.
        /// </summary>
        protected override bool graphCompleted()
        {
            return parametersValid(); 
        }

        /// <summary>
        /// Implements the abstract method. Prepares the transformation
        /// </summary>
        protected override void updateTransform()
        {
            if (!Parameters.ContainsKey("SwapXY") && !Parameters.ContainsKey("FlipX") && !Parameters.ContainsKey("FlipY"))
                throw new ArgumentException(this.GetType().ToString() + " must contain at least one of following parametersSwapXY, FlipX, FlipY. If any attribute is present then value is true");
            // Each key that is present switches its flag on, whatever value it holds.
            if (Parameters.ContainsKey("SwapXY"))
                _SwapXY = true;
            if (Parameters.ContainsKey("FlipX"))
                _FlipX = true;
            if (Parameters.ContainsKey("FlipY"))
                _FlipY = true;
        }


        /// <summary>
        /// Returns a transform that is inverse to current transform
        /// </summary>
        /// <returns></returns>
        public override SRSTransform Inverse()
        {
            // The new instance keeps the same Source and Target, flips IsInverse, and receives
            // this instance's TransformParameters object, so any later change to that dictionary
            // is seen by both.
            return new XYQuadrantTransform(Source, Target, !IsInverse, Parameters);
        }

        /// <summary>
        /// Indicates the transform works with two dimensional coordinates
        /// </summary>
        public override Dimension TransformDimension
        {
            // Only X and Y are rearranged. Z passes through unchanged.
            get { return Dimension.dim2D; }
        }


        
        /// <summary>
        /// Both systems must have axes named X and Y, matched case-insensitively. Otherwise null is
        /// returned before any transform is built.
        /// </summary>
        public static XYQuadrantTransform Create(ProjectedCoordinateSystem sourceCS, ProjectedCoordinateSystem targetCS)
        {
            Axis AxisX1 = getAxis(sourceCS.Axes, "X");
            Axis AxisY1 = getAxis(sourceCS.Axes, "Y");
            Axis AxisX2 = getAxis(targetCS.Axes, "X");
            Axis AxisY2 = getAxis(targetCS.Axes, "Y");

            if (AxisX1 == null || AxisY1 == null || AxisX2 == null || AxisY2 == null)
                return null;

            // The empty constructor leaves Parameters empty, so setting Source and then Target
            // runs the overridden setters. Incompatible systems throw ArgumentException here
            // instead of producing null.
            XYQuadrantTransform trans = new XYQuadrantTransform();
            trans.Source = sourceCS;
            trans.Target = targetCS;
            // 1 means the axis keeps its direction and -1 means it is reversed. 0 means that X is
            // not east/west or Y is not north/south, which points to swapped axes.
            double flipX = 0;
            double flipY = 0;
            if ((AxisX1.Orientation == Axis.East && AxisX2.Orientation == Axis.East) || (AxisX1.Orientation == Axis.West && AxisX2.Orientation == Axis.West))
            {
                flipX = 1;
            }
            else if ((AxisX1.Orientation == Axis.East && AxisX2.Orientation == Axis.West) || (AxisX1.Orientation == Axis.West && AxisX2.Orientation == Axis.East))
            {
                flipX = -1;
            }
            if ((AxisY1.Orientation == Axis.North && AxisY2.Orientation == Axis.North) || (AxisY1.Orientation == Axis.South && AxisY2.Orientation == Axis.South))
            {
                flipY = 1;
            }
            else if ((AxisY1.Orientation == Axis.South && AxisY2.Orientation == Axis.North) || (AxisY1.Orientation == Axis.North && AxisY2.Orientation == Axis.South))
            {
                flipY = -1;
            }
            // Both axes stay on their own line, so only the reversed ones get a flip key. If both
            // codes are 1, no key is added, IsValid stops UpdateTransform, and every flag stays
            // false, so coordinates pass through unchanged.
            if (flipX != 0 && flipY != 0)
            {
                    
                if (flipX == -1)
                    trans.Parameters.Add("FlipX", 0);
                if (flipY == -1)
                    trans.Parameters.Add("FlipY", 0);
                trans.UpdateTransform();
                return trans;
            }
            if (flipX == 0 || flipY == 0)
            {
                // Source X points south and Y points west, and the target uses X east and Y north.
                // A source point (a, b) means a south and b west, which is (-b, -a) in the target.
                // Swapping gives (b, a), and negating both gives exactly that.
                if (AxisX1.Orientation == Axis.South && AxisY1.Orientation == Axis.West && AxisX2.Orientation == Axis.East && AxisY2.Orientation == Axis.North)
                {
                    trans.Parameters.Add("SwapXY", 0);
                    trans.Parameters.Add("FlipX", 0);
                    trans.Parameters.Add("FlipY", 0);
                    trans.UpdateTransform();
                    return trans;
                }
                // This is the mirror of the previous layout. Source X east, Y north maps to target
                // X south, Y west using the same three operations.
                if (AxisX1.Orientation == Axis.East && AxisY1.Orientation == Axis.North && AxisX2.Orientation == Axis.South && AxisY2.Orientation == Axis.West)
                {
                    trans.Parameters.Add("SwapXY", 0);
                    trans.Parameters.Add("FlipX", 0);
                    trans.Parameters.Add("FlipY", 0);
                    trans.UpdateTransform();
                    return trans;
                }
            }

            // Any other mixed layout returns null, for example source X north, Y east against
            // target X east, Y north.
            return null;
        }

        /// <summary>
        /// The first axis whose name matches is returned. If it points anywhere other than the four
        /// compass directions, an exception is thrown rather than null being returned. null means
        /// no axis has that name.
        /// </summary>
        protected static Axis getAxis(AxisList AxList, string name)
        {
            foreach (Axis ax in AxList)
            {
                if (ax.Name.ToLower() == name.ToLower())
                {
                    if (ax.Orientation != Axis.East && ax.Orientation != Axis.West && ax.Orientation != Axis.North && ax.Orientation != Axis.South)
                        throw new ArgumentException("invalid axes orientation, must be east, west, north, south");
                    return ax;
                }
            }
            return null;
        }
    }
}
