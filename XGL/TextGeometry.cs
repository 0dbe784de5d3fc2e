/*
 * A geometry subclass tagged with the text geometry type name and built only from inside the
 * class; its imports read nothing, and its exports and envelope return the inherited stream buffer
 * and array.
 */
using System.IO;

using XGL;

namespace XGL
{
	public class TextGeometry : Geometry
	{
		


		private TextGeometry()
		{
			sGeometryType = XGL_TEXT_GEOMETRY_TEXT;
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
