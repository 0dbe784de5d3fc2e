/*
 * A single point whose inherited stream is reused by its byte-array imports and by ExportToWKB.
 * Native blobs of 40 bytes carry a 16-byte header and X, Y, Z, while WKB blobs of 21 bytes carry a
 * byte-order byte, a type and X, Y. Native imports set the dimension to 3; the byte-array WKB
 * import sets it to 2 and sets Z to DEFAULT_Z.
 */
using System;
using System.IO;
using XGL;

namespace XGL
{
	public partial class Point : Geometry
	{
		/// <summary>
		/// 16 header bytes plus three 8-byte coordinates.
		/// </summary>
		private const int INGR_POINT_BLOB_SIZE			= 40;
		private const int OGIS_POINT_BLOB_SIZE			= 21;

		
		private FPoint BPoint;
		public Point()
		{
			sGeometryType = XGL_POINT_GEOMETRY_TEXT;
			base.oIMStream = new MemoryStream(INGR_POINT_BLOB_SIZE);
			base.mBReader = new BinaryReader(base.oIMStream);
			base.mBWriter = new BinaryWriter(base.oIMStream);
			BPoint = new FPoint();
		}
		public override void ImportFromWKB(byte[] vdata)
		{ 
			// Only byte order 1 (little-endian, the order BinaryReader uses) is parsed; any other
			// first byte leaves the point unchanged.
			if(vdata[0] == 1)
			{
				if(base.oIMStream.Length != OGIS_POINT_BLOB_SIZE)	
							base.oIMStream.SetLength(OGIS_POINT_BLOB_SIZE);
				base.oIMStream.Position = 0;
				mBWriter.Write(vdata);
				
				// Skips the order byte and the 4-byte type to reach X.
				base.oIMStream.Position = 5;
				BPoint.X = mBReader.ReadDouble();
				BPoint.Y = mBReader.ReadDouble();

				BPoint.Z = DEFAULT_Z;
				lDimension = 2;
				bIsEmpty = false;
			}
		} 
		public override void ImportFromWKB(BinaryReader vdata)
		{
			bIsEmpty = false;
			lDimension = 2;
		}

		public override void ImportFromINGRB(byte[] vdata)
		{
			if(oIMStream.Length != INGR_POINT_BLOB_SIZE)	
											oIMStream.SetLength(INGR_POINT_BLOB_SIZE);

			base.oIMStream.Position = 0;
			mBWriter.Write(vdata);
				
			// Skips the 16-byte header; native blobs also supply Z.
			base.oIMStream.Position = 16;
			BPoint.X = mBReader.ReadDouble();
			BPoint.Y = mBReader.ReadDouble();
			BPoint.Z = mBReader.ReadDouble();
			lDimension = 3;
			bIsEmpty = false;
		}
		public override void ImportFromINGRB(BinaryReader vdata)
		{
			vdata.ReadBytes(16);
			
			BPoint.X = vdata.ReadDouble();
			BPoint.Y = vdata.ReadDouble();
			BPoint.Z = vdata.ReadDouble();
			
			lDimension = 3;
			bIsEmpty = false;
		}
		public override byte[] ExportToWKB()
		{
			// Truncating to 21 bytes makes the stream hold only the exported point, since a native
			// import may have left 40 or more bytes in it.
			if(oIMStream.Length != OGIS_POINT_BLOB_SIZE)	
					oIMStream.SetLength(OGIS_POINT_BLOB_SIZE);
				base.oIMStream.Position = 0;
				mBWriter.Write((byte)(1));
				mBWriter.Write(1);
				mBWriter.Write(BPoint.X);
				mBWriter.Write(BPoint.Y);
				mBWriter.Flush();
				return 	oIMStream.ToArray();
		}
		public override double[] Envelope()
		{
			dEnvelope[0] = BPoint.X;
			dEnvelope[1] = BPoint.Y;

			dEnvelope[2] = BPoint.X;
			dEnvelope[3] = BPoint.Y;

			dEnvelope[4] = BPoint.X;
			dEnvelope[5] = BPoint.Y;

			dEnvelope[6] = BPoint.X;
			dEnvelope[7] = BPoint.Y;

			dEnvelope[8] = BPoint.X;
			dEnvelope[9] = BPoint.Y;

			return dEnvelope;
		}
		public double X
		{
			get
			{
				return BPoint.X;
			}
			set
			{
				BPoint.X = value;
			}
		}
		public double Y
		{
			get
			{
				return BPoint.Y;
			}
			set
			{
				BPoint.Y = value;
			}
		}
	}
}
