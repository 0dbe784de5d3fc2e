/*
 * A polygon whose first ring is the exterior and whose remaining rings are interiors, each ring a
 * LinearRing or a PathRing. WKB imports read a byte-order byte, a type and a ring count, then hand
 * the same reader to each ring in turn, so ring order in the array follows ring order in the blob.
 * The native byte-array import dispatches on the leading type code, and ExportToWKB rebuilds the
 * WKB form from each ring's own export. Envelope, ExteriorRing and the interior accessors all
 * index oRing, which only an import sets.
 */
using System;
using System.IO;

using XGL;

namespace XGL
{
	public partial class Polygon : Geometry
	{
		private Geometry[] oRing;
		
		private int	lTotalNumGeoms;


		public Polygon()
		{
			sGeometryType = XGL_POLYGON_GEOMETRY_TEXT;
		}

		private static void CheckCount(int lCount, Stream oStream, int lMinSize)
		{
			// Rejects negative counts and, on seekable streams, counts larger than the remaining
			// bytes divided by lMinSize: with 40 bytes left and a minimum of 4, a count of 10
			// passes and 11 throws InvalidDataException.
			if(lCount < 0 || (oStream.CanSeek && lCount > (oStream.Length - oStream.Position) / lMinSize))
				throw new InvalidDataException();
		}

		public override void ImportFromWKB(byte[] vdata)
		{
			
			oIMStream	= 	new MemoryStream(vdata);
			mBReader	= 	new BinaryReader(oIMStream);
			mBWriter	= 	new BinaryWriter(oIMStream);

			
			oIMStream.Position = 0;
			byte ByteOrder	   = mBReader.ReadByte(); 
			// Any byte order other than 1 returns without reading further or changing the rings.
			if(ByteOrder != 1 ) return;
			
			// The type word is read only to advance the reader; its value is not checked.
			int Type	   = mBReader.ReadInt32();
			lTotalNumGeoms = mBReader.ReadInt32();
			CheckCount(lTotalNumGeoms, oIMStream, 4);
			oRing = new Geometry[lTotalNumGeoms];

			int i;
			for(i=0;i<lTotalNumGeoms;++i)
			{
				oRing[i] = new LinearRing();
				oRing[i].ImportFromWKB(mBReader);
			} 
			bIsEmpty = false;
		} 
		public override void ImportFromWKB(BinaryReader vdata)
		{
			if (vdata.ReadByte() != 1 ) return;
			
			int Type	   = vdata.ReadInt32();
			lTotalNumGeoms = vdata.ReadInt32();
			CheckCount(lTotalNumGeoms, vdata.BaseStream, 4);
			
			oRing = new Geometry[lTotalNumGeoms];

			int i;
			for(i=0;i<lTotalNumGeoms;++i)
			{
				oRing[i] = new LinearRing();
				oRing[i].ImportFromWKB(vdata);
			} 
			bIsEmpty = false;
		}

		public override void ImportFromINGRB(byte[] vdata)
		{
			oIMStream			= new MemoryStream(vdata);
			mBReader            = new BinaryReader(oIMStream);
			mBWriter            = new BinaryWriter(oIMStream);
			
			oIMStream.Position	= 0;
			int i;
			Geometry oGeometry;
			int 	 lNumGeoms;
			byte 	 TmpByte;
			switch((short)mBReader.ReadByte())
			{
				case INGR_POLYGON_GEOMETRY_SHORT:
					lTotalNumGeoms = 1;
					oRing = new Geometry[1];
					oRing[0] = new LinearRing();
					oRing[0].ImportFromINGRB(mBReader);
					break;
				case INGR_COMPOSITE_POLYGON_GEOMETRY_SHORT:
					lTotalNumGeoms = 1;
					oRing = new Geometry[1];
					oRing[0] = new PathRing();
					oRing[0].ImportFromINGRB(mBReader);
					break;
				case INGR_BOUNDARY_GEOMETRY_SHORT:
					oGeometry		= null;
					// A boundary blob holds a count, the outer ring, 20 further bytes that are
					// skipped, then the number of inner rings and the inner rings themselves.
					lNumGeoms       = mBReader.ReadInt32();
					TmpByte			= mBReader.ReadByte();
					// Steps back so the ring's own import starts at its type byte.
					oIMStream.Position = oIMStream.Position - 1;
					switch((short)TmpByte)
					{
						case INGR_POLYGON_GEOMETRY_SHORT:
							oGeometry	= new LinearRing();
							oGeometry.ImportFromINGRB(mBReader);
							break;
						case INGR_COMPOSITE_POLYGON_GEOMETRY_SHORT:
							oGeometry	= new PathRing();
							oGeometry.ImportFromINGRB(mBReader);
							break;
					}

					oIMStream.Position = oIMStream.Position + 20;
					int lNumInner      = mBReader.ReadInt32();
					// Each inner ring needs at least one byte, which also keeps lNumInner + 1 from
					// overflowing.
					CheckCount(lNumInner, oIMStream, 1);
					lTotalNumGeoms     = lNumInner + 1;
					oRing = new Geometry[lTotalNumGeoms];
					oRing[0]		  = oGeometry;
					
					for(i=1;i<lTotalNumGeoms;++i)
					{
						TmpByte			= mBReader.ReadByte();
						oIMStream.Position = oIMStream.Position - 1;
						switch((short)TmpByte)
						{
							case INGR_POLYGON_GEOMETRY_SHORT:
								oRing[i] = new LinearRing();
								oRing[i].ImportFromINGRB(mBReader);
								break;
							case INGR_COMPOSITE_POLYGON_GEOMETRY_SHORT:
								oRing[i] = new PathRing();
								oRing[i].ImportFromINGRB(mBReader);
								break;
						}
					}
					break;
				case 196:
					break;
			}			
		}    
		public override void ImportFromINGRB(BinaryReader vdata)
		{
		}    
		public override byte[] ExportToWKB()
		{
			// Example: one ring of 4 points exports as 73 bytes, of which 68 are appended in the
			// loop, giving 9 + 68 = 77 bytes in total.
			int lBlobSize = (4 + 5);
			MemoryStream oOMStream = new MemoryStream(lBlobSize);
			BinaryWriter mBWriter = new BinaryWriter(oOMStream);
			oOMStream.Position = 0;
			mBWriter.Write((byte)(1));
			mBWriter.Write(3);
			mBWriter.Write(lTotalNumGeoms);
			int i;
			for(i=0;i<lTotalNumGeoms;i++)
			{
				// A ring's own export starts with an order byte and a type word (5 bytes); in a WKB
				// polygon a ring is only its point count and points.
				byte[] Buffer = oRing[i].ExportToWKB();
				lBlobSize = Buffer.GetLength(0) - 5;
				oOMStream.SetLength(oOMStream.Length + lBlobSize);
				mBWriter.Write(Buffer, 5, lBlobSize);
			}
			
			return oOMStream.ToArray();
		} 
		public Geometry ExteriorRing
		{
			get
			{
				return oRing[0];
			} 
		}
		public Geometry InteriorRing(int Index)
		{
			// Interior index 0 maps to oRing[1], since oRing[0] is the exterior.
			return oRing[(Index+1)];
		}
		public int NumInteriorRings()
		{
			return oRing.GetLength(0)-1;
		}

		public  override double[] Envelope()
		{
			// The exterior ring bounds the whole polygon, so its envelope serves for the polygon.
			return oRing[0].Envelope();
		} 
	}
}
