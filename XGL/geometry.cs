using System;

namespace XGL
{
	public abstract class geometry
	{
		// 2D geometries have a default Z. This is used at several places: Ingr binary storage their date in 3D, ...
		protected double DEFAULT_Z = 0;
		
		protected GeometryType sGeometryType;
		protected System.Guid gGeomGUID;
		protected bool bIsEmpty = true;
		/// <summary>
		/// Ten values hold five corner pairs, the last repeating the first to close the ring:
		/// minX,minY, maxX,minY, maxX,maxY, minX,maxY, minX,minY.
		/// </summary>
		protected double[] dEnvelope = new double[10];

		public bool IsEmpty
		{
			get
			{
				return this.bIsEmpty;
			}
		}

		public GeometryType type
		{
			get
			{
				return sGeometryType;
			}
		}

		public abstract double[] Envelope();

		protected geometry()
		{
		}

		public void Geometry()
		{}
	}
}
