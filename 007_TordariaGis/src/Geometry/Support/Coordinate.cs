using System;
using System.ComponentModel;

namespace Tordaria.Gis.Geometry.Support
{
	[TypeConverter(typeof(ExpandableObjectConverter)), Serializable]
	public class Coordinate : ICoordinate
	{
		private double dX = 0.0;
		private double dY = 0.0;
		private double dZ = 0.0;

		public Coordinate()
		{
		}

		public Coordinate(double x, double y, double z)
		{
			dX = x;
			dY = y;
			dZ = z;
		}

		#region ICoordinate Members

		public virtual double X
		{
			get
			{
				return dX;
			}
			set
			{
				dX = value;
			}
		}

		public virtual double Y
		{
			get
			{
				return dY;
			}
			set
			{
				dY = value;
			}
		}

		public virtual double Z
		{
			get
			{
				return dZ;
			}
			set
			{
				dZ = value;
			}
		}

		/// <summary>
		/// lon and lat are aliases for X and Y and share their fields, so setting lon changes X.
		/// </summary>
		public virtual double lon
		{
			get
			{
				return dX;
			}
			set
			{
				dX = value;
			}
		}

		public virtual double lat
		{
			get
			{
				return dY;
			}
			set
			{
				dY = value;
			}
		}


		/// <summary>
		/// Compares X and Y exactly, with no tolerance. Z is checked only when dim3D is asked for,
		/// so two points differing only in Z are equal in 2D.
		/// </summary>
		public virtual bool Equals(ICoordinate AnotherPoint, Support.Dimension dimension)
		{
			bool AreEquals = false;

			if (X == AnotherPoint.X && Y == AnotherPoint.Y)
				AreEquals = true; 

			if (dimension == Dimension.dim3D && Z != AnotherPoint.Z)
				AreEquals = false;

			return AreEquals;
		}

		#endregion

		/// <summary>
		/// Only X and Y are printed; Z is left out, so two coordinates differing only in Z give the
		/// same text.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().ToString() + "{" + X + ";" + Y + "}";
		}
	}
}
