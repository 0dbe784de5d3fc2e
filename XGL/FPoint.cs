/*
 * A mutable coordinate holder with X, Y, Z and a rotation, all starting at zero; FPoints reuses
 * one instance for its indexed reads, and OrientedPoint stores its angle in degrees in Rotation.
 */
namespace XGL
{
	public class FPoint
	{
		private double dX				= 0;
		private double dY				= 0;
		private double dZ				= 0;
		private double dRotation		= 0;

		public FPoint()
		{

		}
		public double X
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
		public double Y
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
		public double Z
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
		public double Rotation
		{
			get
			{
				return dRotation;
			}
			set
			{
				dRotation = value;
			}
		}
	}
}
