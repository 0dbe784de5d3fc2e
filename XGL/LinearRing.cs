/*
 * A single ring of points held in an FPoints list, read either as 2-D points after a 4-byte count
 * (WKB form) or as 3-D points after a 16-byte header and a count (native form). Polygon builds one
 * per ring and passes it a shared reader, so each reader-based import consumes the ring's bytes
 * and leaves the reader at the next ring. Envelope scans the points for their extremes, and
 * ExportToWKB writes them back as 2-D.
 */
using System;
using System.IO;

using XGL;

namespace XGL
{
	public partial class LinearRing : Geometry
	{
		private FPoints					PPoints;
		
		private int						lNumPoints;

		public LinearRing()
		{
			sGeometryType = XGL_LINEARRING_GEOMETRY_TEXT;
		}

		public override void ImportFromWKB(byte[] vdata)
		{
			// The byte-array form expects the point count at offset 0, with no byte-order or type
			// prefix.
			oIMStream = new MemoryStream(vdata);
			mBReader = new BinaryReader(oIMStream);


			oIMStream.Position =0;
			int lNumPts = mBReader.ReadInt32();
			lDimension = 2;
			PPoints = new FPoints(mBReader, lNumPts,lDimension);

			bIsEmpty = false;
		} 
		public override void ImportFromWKB(System.IO.BinaryReader vdata)
		{
			int lNumPts = vdata.ReadInt32();
			lDimension = 2;
			PPoints = new FPoints(vdata, lNumPts,lDimension);

			bIsEmpty = false;
		}
		public override void ImportFromINGRB(byte[] vdata)
		{
			oIMStream = new MemoryStream(vdata);
			mBReader = new BinaryReader(oIMStream);


			oIMStream.Position = 16;
			int lNumPts = mBReader.ReadInt32();
			lDimension = 3;
			PPoints = new FPoints(mBReader, lNumPts,lDimension);
			bIsEmpty = false;
		}
		public override void ImportFromINGRB(BinaryReader vdata)
		{
			vdata.ReadBytes(16);


			int lNumPts = vdata.ReadInt32();
			lDimension = 3;
			PPoints = new FPoints(vdata,lNumPts,lDimension);
			
			bIsEmpty = false;
		}
		public int BinarySize(int lDim)	
											{
			return PPoints.BinarySize(lDim);
		}
		public override byte[] ExportToWKB()
		{
			int lNumPoints;
			// A 9-byte header (order byte, type, count) plus 16 bytes per 2-D point: 4 points give
			// 73 bytes. The capacity matches the bytes written, so GetBuffer returns an array of
			// that exact length.
			lNumPoints = 4 + 5 + (PPoints.Length * 16);
			MemoryStream oOMStream = new MemoryStream(lNumPoints);
			BinaryWriter mBWriter = new BinaryWriter(oOMStream);

			oOMStream.Position = 0;
			mBWriter.Write((byte)(1));
			mBWriter.Write(2);
			mBWriter.Write(PPoints.Length);
			mBWriter.Write(PPoints.Buffer2D());
			return oOMStream.GetBuffer();
		}
		public override double[] Envelope()
		{
			int m,i=0,j=0,k=0,l=0;
			bool tst1,tst2;

			// m walks every point index after the first.
			for(m=1;m<PPoints.Length;m++)
			{
						
				// i and j track the largest X and Y, k and l the smallest; strict comparisons keep
				// the earliest index on ties. Each X or Y is copied into a double before the next
				// indexer call reuses the shared point.
				tst1 = (PPoints[i].X<PPoints[m].X);
				tst2 = (PPoints[j].Y<PPoints[m].Y);
				if(tst1)i=m;
				if(tst2)j=m;
				
				tst1 = (PPoints[k].X>PPoints[m].X);
				tst2 = (PPoints[l].Y>PPoints[m].Y); 
				if(tst1)k=m;
				if(tst2)l=m;
			}
			// Example: points (0,0), (4,1), (2,5) give the corners (4,5), (0,5), (0,0), (4,0),
			// (4,5). Index 0 is read even when the loop never runs, so the ring needs at least one
			// point.
			dEnvelope[0] = PPoints[i].X;
			dEnvelope[1] = PPoints[j].Y;
			dEnvelope[2] = PPoints[k].X;
			dEnvelope[3] = PPoints[j].Y;
			dEnvelope[4] = PPoints[k].X;
			dEnvelope[5] = PPoints[l].Y;
			dEnvelope[6] = PPoints[i].X;
			dEnvelope[7] = PPoints[l].Y;
			dEnvelope[8] = PPoints[i].X;
			dEnvelope[9] = PPoints[j].Y;
			return dEnvelope;
		}
		public int NumPoints()	
		{
			if(bIsEmpty)
				return 0;
			else
				return PPoints.Length;
		}
	}
}
