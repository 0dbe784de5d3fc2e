using System;

namespace testGridMap
{
	/// <summary>
	/// Represents datum of earth points with normal vectors that correspond to local tangents to the Earth's surface
	/// NOT AS POINTS ON ORTHOGONAL GRID BUT IN SPHERICAL COORDINATES!!!
	/// </summary>
	public static class EarthPoints
	{
		const double R2D = 180 / Math.PI;
		const double D2R = Math.PI / 180;

		static EarthPoint[,] points;
	
		static EarthPoints()
		{

			// The first index is longitude + 180 (0 to 359), the second latitude + 90 (0 to 179),
			// at 1 degree per cell.
			points = new EarthPoint[360, 180]; //dividing by longtitude and latitude

			for (int i = -90; i < 90; i++)
			{
				for (int j = -180; j < 180; j++ )
				{
					points[j + 180, i + 90] = new EarthPoint();
					NormalVector normVector = new NormalVector();
					// i and j are whole degrees, converted to radians before being passed to
					// Math.Sin and Math.Cos.
					normVector.X = Math.Sin(Degrees2Radians(j));
					normVector.Y = Math.Cos(Degrees2Radians(j));
					normVector.Z = Math.Sin(Degrees2Radians(i));
					points[j + 180, i + 90].NormalVector = normVector;
				}
				
			}
		}
		static double Radians2Degrees(double rad) { return R2D * rad; }
		static double Degrees2Radians(double deg) { return D2R * deg; }


	}

}
