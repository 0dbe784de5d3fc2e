/*
 * A geometry subclass tagged with the path type name and built only from inside the class; its
 * imports read nothing, and its exports and envelope return the inherited stream buffer and array.
 */
using System.IO;

using XGL;

namespace XGL
{
	public class Path : Geometry
	{
		private Path()
		{
			sGeometryType = XGL_PATH_GEOMETRY_TEXT;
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


		public override double[] Envelope()
		{
			return dEnvelope;
		}
	}
}
