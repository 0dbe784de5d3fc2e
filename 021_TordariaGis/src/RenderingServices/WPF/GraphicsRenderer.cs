/*
 * Draws line geometries (LineString, Path, MultiLine and Arc) into a GDI+ graphics path. Each
 * vertex is mapped to an integer device point by the display transform matrix, and each segment is
 * passed to the map extent's lineIntersect. The points that come back are collected in a shared
 * scratch array and appended to the path as connected lines. Arcs are first flattened into float
 * points through GDI+, or stroked into a LineString by ArcMath when the doubled radius does not
 * survive conversion to float. The typed map and style properties route the base class accessors
 * through casts to InteractiveMap and Style.
 */
using System;
using _GP = System.Drawing;
using System.IO;

using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;

namespace Tordaria.Gis.RenderingServices.WPF
{
	using Common;
	public class GraphicsRenderer : Renderer
	{
		/// <summary>
		/// Maps map coordinates to device points; every vertex passes through it before clipping.
		/// </summary>
		protected DisplayTransformMatrix _transfMatrix;
		protected _GP.Graphics _outGraphic;
		protected _GP.Drawing2D.GraphicsPath _gdiPluspath;
		/// <summary>
		/// Scratch buffer shared by both drawOpenGraphicsPath overloads; each call resizes it, so
		/// its length afterwards is the last path's output count.
		/// </summary>
		_GP.Point[] outPts = new _GP.Point[100000];

		public GraphicsRenderer(InteractiveMap map, _GP.Graphics g, DisplayTransformMatrix m)
			: base(map)
		{
			_transfMatrix = m;
			_outGraphic = g;
		}

		/// <summary>
		/// Setting a map that is not an InteractiveMap throws InvalidCastException through the cast
		/// in the setter.
		/// </summary>
		protected override PlanarMap mapMap
		{
			get { return map; }
			set { map = (InteractiveMap)value; }
		}
		public InteractiveMap map
		{
			get { return (InteractiveMap)base.Map; }
			set { base.Map = value; }
		}

		protected override RenderStyle mapStyle
		{
			get { return this.Style; }
			set { this.Style = (Style)value; }
		}
		public Style Style
		{
			get { return (Style)base.Style; }
			set { base.Style = value; }
		}

		public override void DrawGeometry(Object geometry)
		{
		}

		/// <summary>
		/// Uses the circle's bounding square (centre minus radius, side 2·radius) and the angles
		/// from the centre to the start and end points, then flattens the arc into float points
		/// that are still in map coordinates.
		/// </summary>
		private _GP.PointF[] gdiPlusStrokeArc(Arc geom)
		{
			_GP.Drawing2D.GraphicsPath path = new _GP.Drawing2D.GraphicsPath();

			ReadonlyCoordinate center = geom.centerPoint;
			double radius = geom.radius;
			
			float startAngle = (float)ArcMath.GetAngleByVector(((Coordinate)geom.coordList.startPoint).X - ((Coordinate)geom.centerPoint).X,
				((Coordinate)geom.coordList.startPoint).Y - ((Coordinate)geom.centerPoint).Y);

			float endAngle = (float)ArcMath.GetAngleByVector(((Coordinate)geom.coordList.endPoint).X - ((Coordinate)geom.centerPoint).X,
				((Coordinate)geom.coordList.endPoint).Y - ((Coordinate)geom.centerPoint).Y);

			// AddArc sweeps counter-clockwise (map coordinates) by a positive angle and clockwise by a
			// negative one; e.g. start 270, end 30 becomes end 390, sweep 120.
			if (geom.normalVector.K < 0)
			{
				// Clockwise arcs need a negative sweep; e.g. start 30, end 90 becomes end -270,
				// sweep -300.
				if (endAngle - startAngle > 0)
					endAngle -= 360f;
			}
			else if (endAngle - startAngle < 0)
			{
				endAngle += 360f;
			}
			path.AddArc((float)(((Coordinate)center).X - radius), (float)(((Coordinate)center).Y - radius),
				(float)(radius + radius), (float)(radius + radius), startAngle, endAngle - startAngle);
			// Flatten replaces the curve with line segments, so PathPoints holds the polyline
			// vertices.
			path.Flatten();
			return path.PathPoints;
		}

		#region Close Graphics path methods

		private void drawPolyline(LineString geom)
		{
			drawOpenGraphicsPath(geom.coordList.getBuffer(), geom.coordList.position, geom.coordList.Count,
				geom.coordList.dimension);
		}

		private void drawPolyline(Path geom)
		{
			// Dispatch uses exact runtime types, so members of any other type, subclasses
			// included, are skipped.
			foreach (GeometryBase geomitem in (GeometryCollection)geom)
			{
				if (geomitem.GetType() == typeof(LineString))
				{
					drawOpenGraphicsPath(((LineString)geomitem).coordList.getBuffer(), ((LineString)geomitem).coordList.position,
						((LineString)geomitem).coordList.Count, ((LineString)geomitem).coordList.dimension);
				}
				else if (geomitem.GetType() == typeof(Arc))
					drawPolyline((Arc)geomitem);
			}
		}

		private void drawPolyline(Arc geom)
		{
			#region check radius (.NET dosen't support double radius)
			// A radius of 50 gives 100, which round-trips through float and uses GDI+; a radius of
			// 0.1 gives 0.2, which does not, so the arc is stroked by ArcMath instead.
			double r = (float)(geom.radius * 2.0);
			if (r != geom.radius * 2.0)
			{
				drawPolyline((LineString)ArcMath.getStrokedArc((Arc)geom));
				return;
			}
			#endregion
			_GP.PointF[] pts = gdiPlusStrokeArc(geom);

			drawOpenGraphicsPath(pts, 0, pts.Length);
		}

		private void drawPolyline(MultiLine geom)
		{
			// Unlike Path, a MultiLine may also hold Path members, which recurse into the Path
			// overload.
			foreach (GeometryBase geomitem in (GeometryCollection)geom)
			{
				if (geomitem.GetType() == typeof(LineString))
				{
					drawOpenGraphicsPath(((LineString)geomitem).coordList.getBuffer(), ((LineString)geomitem).coordList.position,
						((LineString)geomitem).coordList.Count, ((LineString)geomitem).coordList.dimension);
				}
				else if (geomitem.GetType() == typeof(Arc))
					drawPolyline((Arc)geomitem);
				else if (geomitem.GetType() == typeof(Path))
					drawPolyline((Path)geomitem);
			}
		}
		#endregion

		/// <summary>
		/// Reads numPoints vertices from raw bytes starting at byte offset start; each vertex is X
		/// then Y as doubles, plus a Z double when dim is xyz (16 or 24 bytes per vertex).
		/// </summary>
		private void drawOpenGraphicsPath(byte[] buffer, int start, int numPoints, Dimension dim)
		{
			int endIndex = numPoints - 1;
			_GP.Point prePoint, curePoint;
			prePoint = curePoint = new _GP.Point();
			PointD cod = new PointD();

			// Index of the last point written to outPts; -1 means none yet.
			int dif = -1;

			// Grows or shrinks the shared scratch array to twice this geometry's point count, as
			// clipping may yield two points per segment, so it is reused across geometries.
			System.Array.Resize<_GP.Point>(ref outPts, 2 * numPoints);

			MemoryStream memoryStream = new MemoryStream(buffer);

			memoryStream.Position = start;
			BinaryReader br = new BinaryReader(memoryStream);
			cod.X = br.ReadDouble();
			cod.Y = br.ReadDouble();
			
			// The Z value is read only to advance the reader.
			if (dim == Dimension.xyz)
				br.ReadDouble();

			prePoint = (_transfMatrix.TransformPoint(cod));

			for (int i = 0; i < endIndex; i++)
			{
				cod.X = br.ReadDouble();
				cod.Y = br.ReadDouble();

				if (dim == Dimension.xyz)
					br.ReadDouble();

				curePoint = _transfMatrix.TransformPoint(cod);

				// Segments whose ends round to the same device point are skipped.
				if (prePoint != curePoint)
				{
					// Returned points are appended unless equal to the last stored one, so an
					// endpoint shared by adjacent segments is stored once; a null result adds
					// nothing.
					_GP.Point[] extentIntersectionPoint = map.Extent.lineIntersect(prePoint, curePoint);

					if (extentIntersectionPoint != null)
						foreach (_GP.Point extentIntersection in extentIntersectionPoint)
						{
							if (dif == -1)
							{
								outPts[0] = extentIntersection;
								dif = 0;
							}
							else if (extentIntersection != outPts[dif])
							{
								outPts[++dif] = extentIntersection;
							}
						}
				}
				prePoint = curePoint;
			}
			// A line needs at least two distinct points; e.g. returned points A,B,B,C leave dif at
			// 2 and outPts holding A,B,C.
			if (dif > 0)
			{
				// Trims the buffer so AddLines sees only the written points.
				Array.Resize<_GP.Point>(ref outPts, dif + 1);

				_gdiPluspath.AddLines(outPts);
			}
		}

		/// <summary>
		/// Same clipping over an in-memory float array such as gdiPlusStrokeArc returns; with start
		/// 0, as drawPolyline(Arc) passes, it covers indices 0 to numPoints-1 and skips no
		/// coincident segments.
		/// </summary>
		private void drawOpenGraphicsPath(_GP.PointF[] points, int start, int numPoints)
		{
			_GP.Point prePoint, curePoint;
			prePoint = curePoint = new _GP.Point();

			int dif = -1;
			int endIndex = numPoints - start - 1;

			System.Array.Resize<_GP.Point>(ref outPts, 2 * numPoints);

			prePoint = (_transfMatrix.transformPoint(points[start]));

			for (int i = start + 1; i <= endIndex; i++)
			{
				curePoint = _transfMatrix.transformPoint(points[i]);

				_GP.Point[] extentIntersectionPoint = map.Extent.lineIntersect(prePoint, curePoint);

				if (extentIntersectionPoint != null)
					foreach (_GP.Point extentIntersection in extentIntersectionPoint)
					{
						if (dif == -1)
						{
							outPts[0] = extentIntersection;
							dif = 0;
						}
						else if (extentIntersection != outPts[dif])
						{
							outPts[++dif] = extentIntersection;
						}
					}
				prePoint = curePoint;
			}
			if (dif > 0)
			{
				Array.Resize<_GP.Point>(ref outPts, dif + 1);

				_gdiPluspath.AddLines(outPts);
			}
		}
	}
}
