using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// Defines a MultiPoint - a collection of Points which together define an
	/// item.
	/// </summary>
	public class MultiPoint : GeometryCollection {
		public MultiPoint() {
			// Limits the collection's members to Point.
			allowedTypes = new Type[] {typeof(Point)} ;
		}
	}
}
