using System;

namespace testGridMap
{
	public class EarthPoint
	{
		public double Latitude = 0;
		public double Longtitude = 0;
		public NormalVector NormalVector;
		public EarthPoint()
		{ }
	}
	public class EarthShade
	{
		/// <summary>
		/// These are degree/radian conversion factors; for example, Radians2Degrees(Math.PI) gives
		/// 180.
		/// </summary>
		const double R2D = 180/Math.PI;
		const double D2R = Math.PI / 180;


//      Solar rays (parallel) can be now presented by one single 3-dim vector!!!
//      From this vector and normal vector of each model point should be computed our corecting the light intensity
		protected int computePointLightIntensity(NormalVector solarRayVector, NormalVector earthPointNormalVector)
		{
			// This is the cosine of the angle between the two vectors. A zero-length vector makes
			// the divisor 0, and the result NaN.
			double x = (double)(
				   (solarRayVector.X * earthPointNormalVector.X + solarRayVector.Y * earthPointNormalVector.Y + solarRayVector.Z * earthPointNormalVector.Z) / 
				   (Math.Sqrt(Math.Pow(solarRayVector.X, 2) + Math.Pow(solarRayVector.Y, 2) + Math.Pow(solarRayVector.Z, 2)) * Math.Sqrt(Math.Pow(earthPointNormalVector.X, 2) + Math.Pow(earthPointNormalVector.Y, 2) + Math.Pow(earthPointNormalVector.Z, 2)))
				);



			x = Math.Acos(x);
			x = Math.Abs(Radians2Degrees(x));

			// Angles of 250 or more are set to 110, so they fall through to the dark case below.
			if (x >= 250)
			{
				x = 110;
			}

			if (x > 100)
			{
				return 0;//value from <0-255>
			}
			// Brightness falls linearly from 255 at 0° to 0 at 100°; for example, 40° gives 255 -
			// 102 = 153.
			return 255 -(int) (2.55 * x);
		}

		
		/// <summary>
		/// Computes normal vector that represent the light rays direction based on current date (solar orebit declination)
		/// </summary>
		protected NormalVector computeLightRayVector(DateTime myDate)
		{

			double declinationAngle;
			int daysSum;

			// Declination rises linearly from 0 on 21 March to 23.5 at the June boundary.
			if ((myDate.Month == 3 && myDate.Day >= 21) || (myDate.Month > 3 && myDate.Month < 6) || (myDate.Month == 6 && myDate.Day <= 20))
			{
				daysSum = (new DateTime(myDate.Year, 6, 20)).Subtract(new DateTime(myDate.Year, 3, 21)).Days;
				declinationAngle = 23.5 / daysSum * myDate.Subtract(new DateTime(myDate.Year, 3, 21)).Days;
			}
			else if ((myDate.Month == 6 && myDate.Day >= 21) || (myDate.Month > 6 && myDate.Month < 9) || (myDate.Month == 9 && myDate.Day <= 22))
			{
				daysSum = (new DateTime(myDate.Year, 9, 22)).Subtract(new DateTime(myDate.Year, 6, 21)).Days;
				declinationAngle = 23.5 - 23.5 / daysSum * myDate.Subtract(new DateTime(myDate.Year, 6, 21)).Days;
			}
			else if ((myDate.Month == 9 && myDate.Day >= 23) || (myDate.Month > 9 && myDate.Month < 12) || (myDate.Month == 12 && myDate.Day <= 21))
			{
				daysSum = (new DateTime(myDate.Year, 12, 21)).Subtract(new DateTime(myDate.Year, 9, 23)).Days;
				declinationAngle = -23.5 / daysSum * myDate.Subtract(new DateTime(myDate.Year, 9, 23)).Days;
			}
			else
			{
				// The 9 days counted here are 22 to 31 December. With them, the winter period runs
				// from 22 December to 20 March.
				daysSum = 9;
				daysSum += (new DateTime(myDate.Year, 3, 21)).Subtract(new DateTime(myDate.Year, 1, 1)).Days;
				if (myDate.Month == 12)
				{
					declinationAngle = -23.5 + 23.5 / daysSum * (myDate.Day - 22);
				}
				else
				{
					declinationAngle = -23.5 + 23.5 / daysSum * (9 + myDate.Subtract(new DateTime(myDate.Year, 1, 1)).Days);
				}
			}
		
			double hourAngle = 0;
			// Sin and Cos below take radians, so -180 degrees is converted to radians.
			hourAngle = Degrees2Radians(hourAngle - 180.0);


			NormalVector vector = new NormalVector();
			vector.X = Math.Sin(hourAngle);
			vector.Y = Math.Cos(hourAngle);
			// declinationAngle is in degrees and is converted to radians for Math.Sin.
			vector.Z = Math.Sin(Degrees2Radians(declinationAngle));

			return vector;
		}

		static double Radians2Degrees(double rad) { return R2D * rad; }
		static double Degrees2Radians(double deg) { return D2R * deg; }

		protected DateTime _datum = DateTime.Now;

	}

	public class NormalVector
	{
		public double X = 0;
		public double Y = 0;
		public double Z = 0;
	}
}
