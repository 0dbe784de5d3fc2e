using System;

namespace XGL
{
	public partial class Point
	{
		/// <summary>
		/// Writes the native point (GUID, X, Y, Z) that ImportFromINGRB reads, 40 bytes.
		/// </summary>
		public override byte[] ExportToINGRB()
		{
			if(oIMStream.Length != INGR_POINT_BLOB_SIZE)
				oIMStream.SetLength(INGR_POINT_BLOB_SIZE);
			base.oIMStream.Position = 0;
			gGeomGUID = new Guid(INGR_POINT_GEOMETRY_GUID);
			mBWriter.Write(gGeomGUID.ToByteArray());
			mBWriter.Write(BPoint.X);
			mBWriter.Write(BPoint.Y);
			mBWriter.Write(BPoint.Z);
			return oIMStream.GetBuffer();
		}
	}
}
