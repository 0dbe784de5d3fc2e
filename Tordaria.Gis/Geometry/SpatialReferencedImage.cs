/*
 * Pairs an image file path and transform matrix with a four-point coordinate list whose envelope
 * becomes the geometry's bounding box.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
	public class SpatialReferencedImage : GeometryBase
	{
		private ImageTransformMatrix _transfMatrix;
		private string _fileMoniker;
		private CoordinateList _bounds;
		public SpatialReferencedImage()
		{			
			_isEmpty = true;
		}

		public CoordinateList CoordinateList
		{
			get
			{				
				return _bounds;
			}
			set
			{
				// Only lists of exactly four points are accepted; a null value throws
				// NullReferenceException here rather than ArgumentException.
				if ( value.Count != 4 )
				{
					throw new ArgumentException("coordList for " + this.GetType().ToString() + " must have exactly 4 points");
				}
				
				_bounds = value;
			}
		}

		public string FilePath
		{
			get
			{
				return _fileMoniker;
			}
			set
			{
				_fileMoniker = value;
			}
		}

		public ImageTransformMatrix Transfomation
		{
			get
			{
				return _transfMatrix;
			}
			set
			{
				_transfMatrix = value;
			}
		}

		internal override BoundingBox getEnvelope()
		{
			// Recomputed from the corner list on each call and cached in _envelope; CoordinateList
			// must be set first, because _bounds starts null.
			_envelope = _bounds.getEnvelope();
			return _envelope;
		}
	}
}
