/*
 * A point with an orientation, read from a 64-byte native blob made of a 16-byte header, the
 * point's X, Y, Z and a normal's X, Y, Z. Both native imports derive Rotation in degrees from the
 * normal's X and Y; normal_Z is stored but not used for the angle. The constructor is private and
 * sets up the inherited stream, reader and writer that the byte-array import and ExportToWKB
 * reuse.
 */
using System;
using System.IO;
using XGL;

namespace XGL
{
	public partial class OrientedPoint : Geometry
	{
		/// <summary>
		/// 16 header bytes plus six 8-byte doubles.
		/// </summary>
		private const int INGR_POINT_BLOB_SIZE				= 64;
		/// <summary>
		/// WKB point: 1 order byte, a 4-byte type and two 8-byte coordinates.
		/// </summary>
		private const int OGIS_POINT_BLOB_SIZE				= 21;

		
		private FPoint BPoint;
		private double normal_X;
		private double normal_Y;
		private double normal_Z;
		private OrientedPoint()
		{
			sGeometryType = XGL_ORIENTEDPOINT_GEOMETRY_TEXT;
			base.oIMStream = new MemoryStream(INGR_POINT_BLOB_SIZE);
			base.mBReader = new BinaryReader(base.oIMStream);
			base.mBWriter = new BinaryWriter(base.oIMStream);
			BPoint = new FPoint();
		}
		public override void ImportFromWKB(byte[] vdata)
		{ 
		} 
		public override void ImportFromWKB(BinaryReader vdata)
		{
		}

		public override void ImportFromINGRB(byte[] vdata)
		{
			if(oIMStream.Length != INGR_POINT_BLOB_SIZE) 
									oIMStream.SetLength(INGR_POINT_BLOB_SIZE);

			base.oIMStream.Position = 0;
			// Copies the blob into the reused stream; a longer blob grows the stream past 64
			// bytes.
			mBWriter.Write(vdata);
				
			base.oIMStream.Position = 16;
			BPoint.X = mBReader.ReadDouble();
			BPoint.Y = mBReader.ReadDouble();
			BPoint.Z = mBReader.ReadDouble();
			normal_X = mBReader.ReadDouble();
			normal_Y = mBReader.ReadDouble();
			normal_Z = mBReader.ReadDouble();
			// Vertical normal gives 90 or 270 degrees; a zero normal gives 0.
			if(normal_X == 0)
			{
				BPoint.Rotation = (normal_Y < 0) ? 270 : 90;
				if(normal_Y == 0)
				BPoint.Rotation = 0; 
			}
			else
			{
				// Atan covers only -90 to 90 degrees, so a negative normal X adds 180: the normal
				// (-1, 1) gives -45 + 180 = 135, while (1, -1) stays at -45.
				BPoint.Rotation = Math.Atan(normal_Y/normal_X);
				BPoint.Rotation = (BPoint.Rotation * 180) /Math.PI;
				if(normal_X < 0)BPoint.Rotation += 180;
			}
			lDimension = 3;
			bIsEmpty = false;
		}
		public override void ImportFromINGRB(BinaryReader vdata)
		{
			// Reading starts at the reader's current position, which must be the blob's first
			// byte.
			vdata.ReadBytes(16);
			BPoint.X = vdata.ReadDouble();
			BPoint.Y = vdata.ReadDouble();
			BPoint.Z = vdata.ReadDouble();
			normal_X = vdata.ReadDouble();
			normal_Y = vdata.ReadDouble();
			normal_Z = vdata.ReadDouble();
			if(normal_X == 0)
			{
				BPoint.Rotation = (normal_Y < 0) ? 270 : 90;
				if(normal_Y == 0)
				    BPoint.Rotation = 0; 
			}
			else
			{
				BPoint.Rotation = Math.Atan(normal_Y/normal_X);
				BPoint.Rotation = (BPoint.Rotation * 180) /Math.PI;
				if(normal_X < 0) BPoint.Rotation += 180;
			}
			lDimension = 3;
			bIsEmpty = false;
		}
		public override byte[] ExportToWKB()
		{
			// Truncates the stream to 21 bytes so the four writes below fill it exactly and
			// ToArray returns only the WKB point.
			if(oIMStream.Length != OGIS_POINT_BLOB_SIZE)	
						oIMStream.SetLength(OGIS_POINT_BLOB_SIZE);
			base.oIMStream.Position = 0;
			mBWriter.Write((byte)(1));
			mBWriter.Write(1);
			mBWriter.Write(BPoint.X);
			mBWriter.Write(BPoint.Y);
			return 	oIMStream.ToArray();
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
	}

}
