using System;

namespace XGL
{

	internal class arcGeometry : geometry, ICollectionComponent, ILinearComponent
	{
		public class readonlyPoint : IPoint
		{
			internal double dX;
			internal double dY;
			internal double dZ;

			private arcGeometry parent;

			internal readonlyPoint(arcGeometry oParent)
			{
				parent = oParent;
			}

			public double X
			{
				get
				{
					return dX;
				}
			}

			public double Y
			{
				get
				{
					return dY;
				}
			}

			public double Z
			{
				get
				{
					return dZ;
				}
			}
		}

		public class normVector : IVector
		{
			internal double dI;
			internal double dJ;
			internal double dK;

			private arcGeometry parent;

			internal normVector(arcGeometry oParent)
			{
				parent = oParent;
			}

			internal normVector(arcGeometry oParent, double I, double J, double K)
			{
				parent = oParent;
				dI = I;
				dJ = J;
				dK = K;
			}
	
			public double I
			{
				get
				{
					return dI;
				}
				set
				{
					dI = value;
				}
			}

			public double J
			{
				get
				{
					return dJ;
				}
				set
				{
					dJ = value;
				}
			}

			public double K
			{
				get
				{
					return dK;
				}
				set
				{
					dK = value;
				}
			}
		}

		// Start point of the arc
		private coordList oStPoint;
		// End point of the arc
		private coordList oEndPoint;
		// Normal vector of the arc
		private normVector oNormalVector;
		// The radius dimension property
		private double dRadius;

		// The center point is calculated by the "getCircleCenter" method
		// and is exposed as a public field.
		public readonlyPoint centerPoint;

		public arcGeometry()
		{
			sGeometryType = GeometryType.ARC_GEOMETRY;
		}

		public arcGeometry(double X1, double Y1, double Z1,
							double X2, double Y2, double Z2,
							double I, double J, double K,
							double Radius)
		{
			// Start and end points must hold exactly one point, which the property setters
			// enforce.
			startPoint = new coordList(coordList.dimensions.dim3D, X1, Y1, Z1);
			endPoint = new coordList(coordList.dimensions.dim3D, X2, Y2, Z2);
			oNormalVector = new normVector(this, I, J, K);
			sGeometryType = GeometryType.ARC_GEOMETRY;
			dRadius = Radius;
			// The centre needs the points and radius set first.
			centerPoint = getCircleCenter(startPoint, endPoint, dRadius, normalVector);
		}

		// radius dimension property
		public double radius
		{
			get
			{
				return dRadius;
			}
			set
			{
				dRadius = value;
			}
		}

		// the start point property
		public coordList startPoint
		{
			get
			{
				return oStPoint;
			}
			set
			{
				if (value.numCoords != 1)
					throw new System.ArgumentException("Arc start point must contain only one point");
				oStPoint = value;
			}
		}

		// the end point property
		public coordList endPoint
		{
			get
			{
				return oEndPoint;
			}
			set
			{
				if (value.numCoords != 1)
					throw new System.ArgumentException("Arc start point must contain only one point");
				oEndPoint = value;
			}
		}

		// Normalized vector
		public normVector normalVector
		{
			get
			{
				return oNormalVector;
			}
		}

		// Helper function for setting the four points envelope
		public override double[] Envelope()
		{
			double dMinX, dMinY, dMaxX, dMaxY;
			double dRatio1, dRatio2, dRatio3, dRatio4;

			// coordList X and Y read its first point, so oEndPoint.X equals oEndPoint[0].X.
			if (oStPoint.X > oEndPoint.X)
			{
				dMaxX = oStPoint.X; dMinX = oEndPoint[0].X;
			}
			else
			{
				dMinX = oStPoint.X; dMaxX = oEndPoint.X;
			}

			if (oStPoint.Y > oEndPoint.Y)
			{
				dMaxY = oStPoint.Y; dMinY = oEndPoint.Y;
			}
			else
			{
				dMinY = oStPoint.Y; dMaxY = oEndPoint.Y;
			}

			this.centerPoint = getCircleCenter(oStPoint, oEndPoint, dRadius, oNormalVector);
			dRatio1 = (oStPoint.X - this.centerPoint.X) / dRadius;
			dRatio2 = (oStPoint.Y - this.centerPoint.Y) / dRadius;
			dRatio3 = (oEndPoint.X - this.centerPoint.X) / dRadius;
			dRatio4 = (oEndPoint.Y - this.centerPoint.Y) / dRadius;

			// A negative K runs the arc clockwise, as in getCircleCenter.
			bool bClockwise = oNormalVector != null && oNormalVector.K < 0;

			// A Y ratio changing sign means the arc crosses the horizontal through the centre: at
			// the circle's left extreme when it starts above and runs counterclockwise, or starts
			// below and runs clockwise; else at its right extreme.
			if ((dRatio2 > 0 && dRatio4 < 0) || (dRatio2 < 0 && dRatio4 > 0))
			{
				if ((dRatio2 > 0) != bClockwise) dMinX = this.centerPoint.X - dRadius;
				else dMaxX = this.centerPoint.X + dRadius;
			}

			// Likewise an X sign change means the arc passes the circle's top (starting right and
			// running counterclockwise, or left and clockwise) or its bottom.
			if ((dRatio1 > 0 && dRatio3 < 0) || (dRatio1 < 0 && dRatio3 > 0))
			{
				if ((dRatio1 > 0) != bClockwise) dMaxY = this.centerPoint.Y + dRadius;
				else dMinY = this.centerPoint.Y - dRadius;
			}

			dEnvelope[0] = dMinX;
			dEnvelope[1] = dMinY;
			dEnvelope[2] = dMaxX;
			dEnvelope[3] = dMinY;
			dEnvelope[4] = dMaxX;
			dEnvelope[5] = dMaxY;
			dEnvelope[6] = dMinX;
			dEnvelope[7] = dMaxY;
			dEnvelope[8] = dMinX;
			dEnvelope[9] = dMinY;

			return dEnvelope;
		}

		// Centre of circle, calculation
		private readonlyPoint getCircleCenter(IPoint StartPoint, IPoint EndPoint, double radius, IVector NormalVector)
		{
			double dDistX, dDistY, dDist, dDistCosTheta, dDistSinTheta, dDistCenter;

			readonlyPoint ptCentre = new readonlyPoint(this);
			dDistX = EndPoint.X - StartPoint.X;
			dDistY = EndPoint.Y - StartPoint.Y;
			dDist = System.Math.Sqrt(System.Math.Pow(dDistX, 2) + System.Math.Pow(dDistY, 2));
			// Distance from chord midpoint to centre: sqrt(r² - (d/2)²); a chord longer than 2r
			// gives NaN, a zero chord divides by zero below.
			dDistCenter = System.Math.Sqrt(System.Math.Pow(dRadius, 2) - System.Math.Pow(dDist / 2, 2));
			if (NormalVector != null && NormalVector.K < 0) dDistCenter = -dDistCenter;
			dDistCosTheta = dDistX / dDist;
			dDistSinTheta = dDistY / dDist;

			// The centre sits left of start-to-end, e.g. (10,10)→(20,20), r=15: centre about
			// (5.65, 24.35).
			ptCentre.dX = StartPoint.X + 0.5 * dDist * dDistCosTheta - dDistCenter * dDistSinTheta;
			ptCentre.dY = StartPoint.Y + 0.5 * dDist * dDistSinTheta + dDistCenter * dDistCosTheta;
			ptCentre.dZ = 0;

			return ptCentre;
		}
	}
}
