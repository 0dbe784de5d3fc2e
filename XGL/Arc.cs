/*
 * A geometry subclass tagged with the arc type name; its import methods read nothing, its exports
 * return the buffer of the inherited stream, and its envelope returns the inherited array as it
 * stands.
 */
using System.IO;

using XGL;

namespace XGL
{
	public class Arc : Geometry
	{
		public Arc()
		{
			sGeometryType = XGL_ARC_GEOMETRY_TEXT;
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
