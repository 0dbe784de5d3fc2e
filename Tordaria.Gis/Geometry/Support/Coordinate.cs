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

		/// <summary>
		/// Reads text like "40°44′55″N, 73 59 11W": parts split on ',' or ';', each part degrees
		/// [minutes [seconds]] with an optional N/S/E/W letter (N/S give Y, E/W give X, S and W are
		/// negative); parts without a letter fill X, Y and Z in order.
		/// </summary>
		public static Coordinate Parse(string value)
		{
			Coordinate coord = new Coordinate();
			double?[] ordinates = new double?[3];
			foreach (string part in value.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string text = part.Trim().ToUpperInvariant();
				char hemisphere = ' ';
				if (text.Length > 0 && "NSEW".IndexOf(text[text.Length - 1]) >= 0)
				{
					hemisphere = text[text.Length - 1];
					text = text.Substring(0, text.Length - 1);
				}
				string[] fields = text.Split(new char[] { '°', '′', '″', '\'', '"', ':', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0 || fields.Length > 3)
					throw new FormatException("invalid coordinate part '" + part + "'");
				double degrees = 0.0;
				for (int i = 0; i < fields.Length; i++)
					degrees += Math.Abs(double.Parse(fields[i], System.Globalization.CultureInfo.InvariantCulture)) / Math.Pow(60, i);
				if (fields[0].StartsWith("-") || hemisphere == 'S' || hemisphere == 'W')
					degrees = -degrees;
				int index = (hemisphere == 'N' || hemisphere == 'S') ? 1 : (hemisphere == 'E' || hemisphere == 'W') ? 0 : Array.IndexOf(ordinates, null);
				if (index < 0 || ordinates[index] != null)
					throw new FormatException("ordinate given twice in '" + value + "'");
				ordinates[index] = degrees;
			}
			coord.X = ordinates[0] ?? 0.0;
			coord.Y = ordinates[1] ?? 0.0;
			coord.Z = ordinates[2] ?? 0.0;
			return coord;
		}

		/// <summary>
		/// Writes the coordinate in degrees: "deg->ddd:mm:ss|NE" gives degrees:minutes:seconds,
		/// latitude with N/S first, then longitude with E/W.
		/// </summary>
		public string ToString(string format)
		{
			if (format == null || !format.StartsWith("deg->"))
				return ToString();
			string[] spec = format.Substring(5).Split('|');
			int fields = spec[0].Split(':').Length;
			return formatDegrees(Y, fields, Y < 0 ? "S" : "N") + ", " + formatDegrees(X, fields, X < 0 ? "W" : "E");
		}

		private static string formatDegrees(double value, int fields, string sign)
		{
			System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
			// The value is rounded in its smallest unit before it is split, so 25′59.9999999″ is
			// written as 26′0″ and not as 25′60″.
			double scale = Math.Pow(60, fields - 1);
			double total = Math.Round(Math.Abs(value) * scale, 6);
			string text = "";
			for (int i = 0; i < fields - 1; i++)
			{
				double unit = Math.Pow(60, fields - 1 - i);
				double whole = Math.Floor(total / unit);
				text += whole.ToString(inv) + ":";
				total -= whole * unit;
			}
			text += Math.Round(total, 6).ToString("0.######", inv);
			return text + sign;
		}
	}
}
