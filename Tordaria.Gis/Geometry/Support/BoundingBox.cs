using  System;


namespace Tordaria.Gis.Geometry.Support
{
	public class BoundingBox : IEquatable<BoundingBox>
	{
        protected CoordinateList _bound;
		
		public BoundingBox()
		{
			// The box always holds two 2D coordinates: index 0 is the minimum corner and index 1
			// the maximum.
			_bound = new CoordinateList(2,Dimension.dim2D);
		}

		/// <summary>
        /// Construct a new BoundingBox instance with specified dimensions.
        /// The method calculates the validity of the supplied coordinates
        /// to ensure that the bounding box is the minimal rectangle where
        /// all values of left,bottom < right,top.  If any of these 
        /// conditions fail the method corrects the fault by swapping the 
        /// values.
		/// </summary>
		public BoundingBox(double left,double bottom,double right,double top)
            : this()
		{
			_bound[0].X = left;
			_bound[0].Y = bottom;
			_bound[1].X = right;
			_bound[1].Y = top;
			// The corners are swapped where needed so that Left <= Right and Bottom <= Top. For
			// example, (5,0,1,2) becomes (1,0,5,2).
			checkMinMax();
		}

		/// <summary>
        /// Construct BoundingBox instance from all Geometry instances specified
        /// in the array argument.
		/// </summary>
		public BoundingBox(GeometryBase[] geoms)
            : this()
		{
			if (geoms == null || geoms.Length==0)
			{
				// A null or empty array leaves both corners at [0,0].
			}
			else
			{
				// The first geometry seeds the box and every later geometry widens it. No swap is
				// needed in the loop, because min and max keep the ordering.
				_bound[0].X = geoms[0].BoundingBox.Min.X;
				_bound[0].Y = geoms[0].BoundingBox.Min.Y;
				_bound[1].X = geoms[0].BoundingBox.Max.X;
				_bound[1].Y = geoms[0].BoundingBox.Max.Y;
				checkMinMax();
				for(int i=1;i<geoms.Length;++i)
				{
					BoundingBox b = geoms[i].BoundingBox;
					_bound[0].X = Math.Min(b.Left,Left);
					_bound[0].Y = Math.Min(b.Bottom,Bottom);
					_bound[1].X = Math.Max(b.Right,Right);
					_bound[1].Y = Math.Max(b.Top,Top);
				}
			}
		}

		/// <summary>
        /// A PointD object that defines the lower left corner of the BoundingBox.  The 
        /// Left and Bottom properties are tied internally to this property.
		/// </summary>
		public PointD Min
		{
			get
			{
				return new PointD(_bound[0].X,_bound[0].Y);
			}	
		}

		/// <summary>
        /// A PointD object that defines the upper right corner of the BoundingBox.  The 
        /// Right and Top properties are tied internally to this property.
		/// </summary>
		public PointD Max
		{
			get
			{
				return new PointD(_bound[1].X,_bound[1].Y);
			}	
		}

		/// <summary>
        /// The left side of the BoundingBox in X axis units.  Left is an alias to the
        /// Min.X properties.
		/// </summary>
		public double Left { get { return _bound[0].X; } set { _bound[0].X=value;}}

		/// <summary>
        /// The right side of the BoundingBox in X axis units.  Right is an alias to the
        /// Max.X properties.
		/// </summary>
		public double Right { get { return _bound[1].X; } set { _bound[1].X=value;}}

		/// <summary>
        /// The top of the BoundingBox in Y axis units.  Top is an alias to the
        /// Max.Y properties.
		/// </summary>
		public double Top { get { return _bound[1].Y; } set { _bound[1].Y=value;}}

		/// <summary>
        /// The buttom side of the BoundingBox in Y axis units.  Bottom is an alias to the
        /// Min.Y properties.
		/// </summary>
		public double Bottom { get { return _bound[0].Y; } set { _bound[0].Y=value;}}

		/// <summary>
        /// The width of the BoundingBox in X axis units.  
		/// </summary>
		public double Width { get { return Math.Abs(Right - Left); } }

		/// <summary>
        /// The height of the BoundingBox in Y axis units
		/// </summary>
		public double Height { get { return Math.Abs(Top - Bottom); } }

        /// <summary>
        /// Internal utility method to ensure that Min<Max
        /// </summary>
		private void checkMinMax()
		{
			double v;
			if (_bound[0].X>_bound[1].X)
			{
				v = _bound[0].X;
				_bound[0].X = _bound[1].X;
				_bound[1].X = v;
			}
			if (_bound[0].Y>_bound[1].Y)
			{
				v = _bound[0].Y;
				_bound[0].Y = _bound[1].Y;
				_bound[1].Y = v;
			}
		}

		/// <summary>
        /// This method queries the supplied BoundingBox to see whether 
        /// its dimensions are within or intersect the current box.
		/// </summary>
		/// <param name="box">A BoundingBox instance to query against the current box.</param>
		/// <returns>true if the supplied values intersect the current box; otherwise, false.</returns>
		public bool Intersects(BoundingBox box)
		{
			// Touching edges count as intersecting, because the comparisons are strict.
			return !(box.Left>Right || box.Right<Left || box.Bottom>Top || box.Top<Bottom);
		}

		/// <summary>
		/// Method to calcuate the area covered by this BoundingBox
		/// </summary>
		/// <returns>Area of calc. display box</returns>
		public double GetArea()
		{
			return Width*Height;
		}

		/// <summary>
        /// This method joins the supplied BoundingBox with this bounding box to 
        /// create a new bounding box that encompasses both of the constituent 
        /// parts.
		/// </summary>
		public BoundingBox Join(BoundingBox box)
		{
			// Joining with null returns a copy, never this instance.
			if (box == null) return Clone();
			return new BoundingBox(Math.Min(Left,box.Left),
									Math.Min(Bottom,box.Bottom),
									Math.Max(Right,box.Right),
									Math.Max(Top,box.Top));

		}

		/// <summary>
		/// This static method joins the specified non-Null BoundingBox objects to 
        /// create a new bounding box that encompasses both of the constituent 
        /// parts.  This method will handle cases where either of the arguments is
        /// null.  If both boxes are null the result will be null.
		/// </summary>
		public static BoundingBox Join(BoundingBox box1, BoundingBox box2)
		{
			if (box1==null && box2==null) return null;
			if (box1==null) return box2.Clone();
			return box1.Join(box2);
		}

		/// <summary>
        /// This method joins the members of the supplied argument to create
        /// a new BoundingBox that encompassses all parts of the constituent
        /// members.
		/// </summary>
		public static BoundingBox Join(BoundingBox[] boxes)
		{
			if (boxes==null) return null;
			// A single box is returned as the same instance, not a copy. An empty array throws
			// when element 0 is read.
			if (boxes.Length==1) return boxes[0];
			var b = boxes[0].Clone();
			// Each Join call allocates a new box, so the input boxes are never modified.
			for (int i = 1; i < boxes.Length; ++i) b = b.Join(boxes[i]);
			return b;
		}

		/// <summary>
        /// This method queries the supplied point to see whether 
        /// it is within (including on the boundary) the current 
        /// box.
		/// </summary>
		/// <param name="p">A PointD instance to query against the current box.</param>
		/// <returns>true is the supplied values are within the box; otherwise, false.</returns>
		public bool Contains(PointD p)
		{
			// The boundary counts as inside, so a point on an edge is contained.
			if (Right<p.X) return false;
			if (Left>p.X) return false;
			if (Top<p.Y) return false;
			if (Bottom>p.Y) return false;

			return true;
		}

		/// <summary>
		/// Method to retrieve centroid of display box
		/// </summary>
		/// <returns></returns>
		public PointD GetCentroid()
		{
			return new PointD((_bound[0].X + _bound[1].X) * 0.5,
								(_bound[0].Y + _bound[1].Y) * 0.5);
		}

		/// <summary>
		/// Method to clone BoundingBox values to a new, separate object.
		/// </summary>
		/// <returns></returns>
		public BoundingBox Clone()
		{
			return new BoundingBox(_bound[0].X, _bound[0].Y, _bound[1].X, _bound[1].Y);
		}

		/// <summary>
		/// Overriden Object.Equals() Method.  Determines whether the bounding
		/// box attributes are identical in value.
		/// </summary>
		/// <param name="obj">The object to be tested.</param>
		/// <returns>True if the values are the same; otherwise, false.</returns>
		public override bool Equals(object obj) 
		{	
            BoundingBox box = obj as BoundingBox;
			// This tests obj rather than box, so a non-null object of another type reaches
			// Equals(BoundingBox) with null and returns false there.
			if (obj == null) return false; 
			return Equals(box);
		}

		/// <summary>
		/// Overriden Object.GetHashCode() Method.  Calculates a hash value 
		/// based on the bounding box coordinate values.
		/// </summary>
		/// <returns>Integer hash value</returns>
		public override int GetHashCode()
		{
			// The hash combines the hashes of the two corner coordinate objects.
			return _bound[0].GetHashCode() ^ _bound[1].GetHashCode() ;
		}

		/// <summary>
		/// Determines whether the bounding box attributes are identical in value to
		/// those of the current instance.
		/// </summary>
		/// <param name="other">The instance to be tested.</param>
		/// <returns>True if the values are the same; otherwise, false.</returns>
		public bool Equals(BoundingBox other)
		{
			if (other==null) return false;
			// Equality compares exact double values with no tolerance.
			return Left==other.Left && Right==other.Right && Top==other.Top && Bottom == other.Bottom;
		}

		/// <summary>
		/// Overriden Object.ToString() method.  Specifically formats the current
		/// bounding box as a string.
		/// </summary>
		/// <returns>String representation of this instance.</returns>
		public override string ToString()
		{
			return	_bound[0].X.ToString() + ";" + 
					_bound[0].Y.ToString() + ";" + 
					_bound[1].X.ToString() + ";" +
					_bound[1].Y.ToString();
		}

		/// <summary>
		/// Converts a properly formomatted BoundingBox string into 
		/// a valid BoundingBox object.
		/// </summary>
		/// <param name="inpStr">A Bounding Box string.</param>
		/// <returns>New BoundingBox instance.</returns>
		public static BoundingBox Parse(string inpStr)
		{
			// Parse accepts four values separated either by semicolons, as ToString writes them,
			// or by single spaces.
			var _tmpStr = inpStr.Split(';');
			if (_tmpStr.Length != 4)
			{
				_tmpStr = inpStr.Split( new char[]{' '} );
				if (_tmpStr.Length != 4) throw new System.ArgumentException("invalid bbox string " + inpStr );
			}
			
			// Reversed values are accepted, because the constructor swaps them into order.
			return new BoundingBox(Convert.ToDouble(_tmpStr[0]),
									Convert.ToDouble(_tmpStr[1]),
									Convert.ToDouble(_tmpStr[2]),
									Convert.ToDouble(_tmpStr[3]));
		}
	}
}
