/*
 * A geometry that stores arbitrary objects in an array reached by index; its import methods read
 * nothing and its exports return the inherited stream's buffer. The constructor is private, so
 * instances can only be made from inside the class.
 */
using System;
using System.IO;

using XGL;

namespace XGL
{
	public class GeometryCollection : Geometry
	{
		private Object[]				oGeomsArray;
		private GeometryCollection()
		{
			sGeometryType = XGL_GEOMETRYCOLLECTION_GEOMETRY_TEXT;
		}

		public override void ImportFromWKB(byte[] vdata)
		{ 
		} 
		public override void ImportFromWKB(BinaryReader vdata)
		{
		}

		public override void ImportFromINGRB(byte[] vdata)
		{
		}
		public override void ImportFromINGRB(BinaryReader vdata)
		{
		}
		public override byte[] ExportToWKB()
		{
			return oIMStream.GetBuffer();
		}
		public override byte[] ExportToINGRB()
		{
			return oIMStream.GetBuffer();
		}
		public Object this[int Index]
		{
			get
			{
				return oGeomsArray[Index];
			}
			set
			{
				oGeomsArray[Index] = value;
			}
		}


		public override double[] Envelope()
		{
			return dEnvelope;
		}
	}
}
