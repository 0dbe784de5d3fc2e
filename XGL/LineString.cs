/*
 * A geometry subclass tagged with the linestring type name; its imports read nothing, so the calls
 * PathRing makes on it leave the reader where it was, and its exports and envelope return the
 * inherited stream buffer and array.
 */
using System.IO;

using XGL;

namespace XGL
{
	public class LineString : Geometry
	{
		public LineString()
		{
			sGeometryType = XGL_LINESTRING_GEOMETRY_TEXT;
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
