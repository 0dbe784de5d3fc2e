/*
 * A ring assembled from a sequence of linear pieces read from a native blob, each piece an Arc or
 * a LineString chosen by its type byte. Its envelope merges the pieces' envelopes into one
 * rectangle.
 */
using System.IO;

using XGL;

namespace XGL
{
	public partial class PathRing : Geometry
	{
		private Geometry[]				oLinears;
		private int						lTotalNumGeoms;


		public PathRing()
		{
			sGeometryType = XGL_PATHRING_GEOMETRY_TEXT;
		}

		public override void ImportFromWKB(byte[] vdata)
		{ 
		} 
		public override void ImportFromWKB(BinaryReader vdata)
		{
		}

		public override void ImportFromINGRB(byte[] vdata)
		{
			oIMStream           = new MemoryStream(vdata);
			mBReader            = new BinaryReader(oIMStream);
			mBWriter            = new BinaryWriter(oIMStream);
			
			oIMStream.Position	= 0;
			lTotalNumGeoms      = mBReader.ReadInt32();
			// Each piece needs at least its one type byte, so a count below zero or above the
			// remaining bytes is rejected before the array is sized.
			if(lTotalNumGeoms < 0 || lTotalNumGeoms > oIMStream.Length - oIMStream.Position)
				throw new InvalidDataException();
			oLinears = new Geometry[lTotalNumGeoms];
			int i;
			for(i=0;i<lTotalNumGeoms;++i)
			{
				// Code 202 becomes an Arc and codes 193 or 194 a LineString; any other code leaves
				// the slot null.
				switch((short)mBReader.ReadByte())
				{
					case INGR_ARC_GEOMETRY_SHORT:
						oLinears[i] = new Arc();
						break;
					case INGR_LINE_GEOMETRY_SHORT:
						oLinears[i] = new LineString();
						break;
					case INGR_POLYLINE_GEOMETRY_SHORT:
						oLinears[i] = new LineString();
						break;
				}
				oLinears[i].ImportFromINGRB(mBReader);
			}       
		}
		public override void ImportFromINGRB(BinaryReader vdata)
		{
		}    
		public override byte[] ExportToWKB()
		{
			return oIMStream.GetBuffer();
		}

		public override double[] Envelope()
		{
			double minx;
			double miny;
			double maxx;
			double maxy;
			// Reads corners 0, 1, 2 and 5 of the first piece as min X, min Y, max X and max Y, so
			// at least one piece is required.
			dEnvelope = oLinears[0].Envelope();
			minx = dEnvelope[0];
			miny = dEnvelope[1];
			maxx = dEnvelope[2];
			maxy = dEnvelope[5];
			int i;
			for (i=1;i<lTotalNumGeoms;++i)
			{ 
				// dEnvelope is replaced by each piece's own array, so the writes after the loop go
				// into the array returned by the last piece.
				dEnvelope = oLinears[i].Envelope();
				bool isGtX = (minx> dEnvelope[0]);
				bool isGtY = (miny> dEnvelope[1]);
				if(isGtX)minx=dEnvelope[0];
				if(isGtY)miny=dEnvelope[1];

				isGtX = (maxx< dEnvelope[2]);
				isGtY = (maxy< dEnvelope[5]);
				if(isGtX)maxx=dEnvelope[2];
				if(isGtY)maxy=dEnvelope[5];
			}
			// Example: pieces spanning (0,0)-(2,3) and (1,-1)-(5,2) give (0,-1), (5,-1), (5,3),
			// (0,3), (0,-1).
			dEnvelope[0] = minx;
			dEnvelope[1] = miny;
			dEnvelope[2] = maxx;
			dEnvelope[3] = miny;
			dEnvelope[4] = maxx;
			dEnvelope[5] = maxy;
			dEnvelope[6] = minx;
			dEnvelope[7] = maxy;
			dEnvelope[8] = minx;
			dEnvelope[9] = miny;
			return dEnvelope;
		}
		
	}
}
