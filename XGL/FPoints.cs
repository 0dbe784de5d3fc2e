/*
 * Treats a packed run of little-endian doubles as a list of points, each record holding BASE_DIM
 * coordinates of 8 bytes. Both constructors load the bytes into a private MemoryStream and derive
 * the point count from that stream's length. The indexer, Buffer2D and Buffer3D all seek within
 * that one stream, so each call moves the shared position. The indexer hands back the same FPoint
 * object on every read and overwrites it each time.
 */
using System;
using System.IO;

namespace XGL
{
	public class FPoints
	{
		private short BASE_DIM 			= 0;
		private int lLength				= 0;

		/// <summary>
		/// The single reusable point that every indexer read fills; a caller that keeps it sees it
		/// change on the next read.
		/// </summary>
		private FPoint PPoint;

		protected MemoryStream 	oIMStream;
		protected BinaryReader	mBReader;
		protected BinaryWriter	mBWriter;
		
		public FPoints(byte[] vdata,short BaseDim)
		{
			BASE_DIM = BaseDim;

            oIMStream = new MemoryStream(vdata);
			mBReader = new BinaryReader(oIMStream);
			mBWriter = new BinaryWriter(oIMStream);

			PPoint = new FPoint();
			// Example: 48 bytes with BaseDim 3 give 48 / 24 = 2 points; trailing bytes short of a
			// full record are dropped by the integer division.
			lLength = (int)(oIMStream.Length / (BASE_DIM*8));
			
		}
		public FPoints(BinaryReader vdata,int lListLength,short BaseDim)
		{
			lLength = lListLength;
			BASE_DIM = BaseDim;
			// Example: 5 points of 2 doubles ask for 80 bytes; if only 48 remain in a seekable
			// stream, 48 are read and the count below drops to 3. The checked cast throws
			// OverflowException when the request exceeds the int range.
			long lByteCount = (long)lLength * BASE_DIM * 8;
			if(vdata.BaseStream.CanSeek)
				lByteCount = Math.Min(lByteCount, vdata.BaseStream.Length - vdata.BaseStream.Position);
			oIMStream = new MemoryStream(vdata.ReadBytes(checked((int)lByteCount)));
			mBReader = new BinaryReader(oIMStream);
			mBWriter = new BinaryWriter(oIMStream);

			PPoint = new FPoint();
			lLength = (int)(oIMStream.Length / (BASE_DIM*8));

		}
		public int Length
		{
			get
			{
				return lLength;
			}
		}
		/// <summary>
		/// Bytes the points would take at lDim coordinates each: 48 bytes stored as 3-D become 48 /
		/// 3 * 2 = 32 as 2-D.
		/// </summary>
		public int BinarySize(int lDim)
		{
			if(BASE_DIM == lDim)
				return (int)oIMStream.Length;
			else
				return (int)((oIMStream.Length/BASE_DIM) * lDim);
		}
		public FPoint this[int Index]
		{
			get
			{
				// Position is Index times the record size in bytes (BASE_DIM doubles of 8 bytes).
				oIMStream.Position = (long)Index * BASE_DIM * 8;
				PPoint.X = mBReader.ReadDouble();
				PPoint.Y = mBReader.ReadDouble();
				PPoint.Z = BASE_DIM > 2 ? mBReader.ReadDouble() : 0.0;
				return PPoint;
			}
			set
			{
				// The stream wraps a fixed byte array, and a MemoryStream over a byte array cannot
				// grow, so this setter can only overwrite existing points and cannot add one.
				oIMStream.Position =((long)Index*BASE_DIM*8);
				mBWriter.Write(value.X);
				mBWriter.Write(value.Y);
				if(BASE_DIM > 2) mBWriter.Write(value.Z);
			}
		}
		public byte[] Buffer2D()
		{
			int i;
			if(BASE_DIM == 2)
				return oIMStream.ToArray();
			else
			{
				MemoryStream oMStream = new  MemoryStream(Length*16);
				// This reader shares oIMStream, so its reads advance the same position that the
				// skip below moves.
				BinaryReader BReader = new BinaryReader(oIMStream);
				BinaryWriter BWriter = new BinaryWriter(oMStream);
				oIMStream.Position = 0;
				for(i=0;i<Length;i++)
				{
					// Copies X and Y (16 bytes) and then steps over the next 8, which drops Z from
					// each 24-byte 3-D record.
					BWriter.Write(BReader.ReadBytes(16));
					oIMStream.Position = oIMStream.Position + 8;	
				}
				// The stream was created with exactly Length*16 bytes of capacity and is filled to
				// that size, so GetBuffer returns an array of exactly that length.
				return oMStream.GetBuffer();
			}
		}

		public byte[] Buffer3D(double dfltZ)
		{
			int i;
			if(BASE_DIM == 3)
				return oIMStream.ToArray();
			else
			{
				MemoryStream oMStream = new  MemoryStream(Length*24);
				BinaryReader BReader = new BinaryReader(oIMStream);
				BinaryWriter BWriter = new BinaryWriter(oMStream);
				oIMStream.Position = 0;
				for(i=0;i<Length;i++)
				{
					// Each 16-byte 2-D record is copied and followed by dfltZ, giving 24 bytes per
					// point.
					BWriter.Write(BReader.ReadBytes(16));
					BWriter.Write(dfltZ);
				}
				return oMStream.GetBuffer();
			}

		}
		public void Add(FPoint vdata)
		{

		}
		public void Remove(int vdata)
		{

		}
	}
}
