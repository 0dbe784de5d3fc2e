using System;

namespace XGL
{
	public class pointGeometry : geometry, ICollectionComponent
	{
		// rotation of the point, in degrees
		private double dRotation;
		// position of the point
		private coordList oCoordList;

		public pointGeometry()
		{
			sGeometryType = GeometryType.POINT_GEOMETRY;
		}

		public pointGeometry(double X, double Y, double Z)
		{
			origin = new coordList(coordList.dimensions.dim3D, X, Y, Z);
			sGeometryType = GeometryType.POINT_GEOMETRY;
		}

		// point location
		public coordList origin
		{
			get
			{
				return oCoordList;
			}
			set
			{
				// An origin must hold exactly one point; the three-value constructor satisfies
				// this.
				if (value.numCoords != 1)
					throw new System.ArgumentException("Point coordlist must contain only one point");
				oCoordList = value;
			}
		}

		// Helper function for setting the four points envelope
		public override double[] Envelope()
		{
			// P2V: array are initialised in the declaration
			dEnvelope[0] = oCoordList.X;
			dEnvelope[1] = oCoordList.Y;
			dEnvelope[2] = oCoordList.X;
			dEnvelope[3] = oCoordList.Y;
			dEnvelope[4] = oCoordList.X;
			dEnvelope[5] = oCoordList.Y;
			dEnvelope[6] = oCoordList.X;
			dEnvelope[7] = oCoordList.Y;
			dEnvelope[8] = oCoordList.X;
			dEnvelope[9] = oCoordList.Y;

			return dEnvelope;
		}

		// Rotation dimension property
		public double rotation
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
