/*
 * Converts a coordinate list through a drawing matrix into integer device points, stored in an
 * array whose nodes link to one another by index. Enumeration, the indexer and ToArray all start
 * at the start index and follow each node's next link until it is null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Tordaria.Gis.Geometry.Support;
using System.Drawing.Drawing2D;

namespace Tordaria.Gis.Drawing
{
	public class PointListNode {
		public Point point;
		public int? next;
	}

	public class PointList: IEnumerable<PointListNode>
	{
		#region private variable
		private PointListNode[] _ptArray;

		private int _numCoords;

		private int _startPoint;
		#endregion

		#region construtors
		public PointList() { }

		public PointList(CoordinateList coords, Matrix transformMatrix) {
			_numCoords = coords.Count;
			_ptArray = new PointListNode[_numCoords];
			PointF[] ptf = new PointF[1];
			int nodeCount = 0;
			foreach (Coordinate crd in coords) {
				ptf[0].X = (float)crd.X;
				ptf[0].Y = (float)crd.Y;
				// The one-element buffer lets each coordinate be transformed on its own; the int
				// casts then truncate the float results toward zero.
				transformMatrix.TransformPoints(ptf);
				_ptArray[nodeCount] = new PointListNode();
				_ptArray[nodeCount].point.X = (int)ptf[0].X;
				_ptArray[nodeCount].point.Y = (int)ptf[0].Y;
				// Post-increment links each node to the following slot, so node 0 points to 1; the
				// last link is cleared after the loop.
				_ptArray[nodeCount].next = ++nodeCount;
			}
			_ptArray[_numCoords - 1].next = null;
			_startPoint = 0;
		}
		#endregion

		#region IEnumerable<PointListNode> Members
		public IEnumerator<PointListNode> GetEnumerator() {
			for (int? current = _startPoint; current != null; current = _ptArray[current.Value].next)
				yield return _ptArray[current.Value];
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public PointListNode this[int index] {
			get {
				if (!(index >= 0 && index <= _numCoords - 1)) throw new IndexOutOfRangeException("index out of range");
				int? index1 = _startPoint;
				// Walks the links from the start node, so the cost of a lookup grows with the
				// index.
				for (int i = 0; index1 != null && i < index; i++) {
					index1 = _ptArray[index1.Value].next;
				}
				return _ptArray[index1.Value];
			}
		}
		#endregion

		#region methods
		public object ToArray(Type outType) {
			Point[] points = new Point[_numCoords];
			int next = _startPoint;
			for (int i = 0; i < _numCoords; i++) {
				points[i] = _ptArray[next].point;
				// Once the chain ends, keeping the same index stops the walk from reading a null
				// link; the result is a Point[] whatever outType is.
				next = _ptArray[next].next ?? next;
			}

			return points;
		}
		#endregion
	}
}
