using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// Defines a MultiPoint - a collection of Points which together define an
	/// item.
	/// </summary>
	public class MultiPoint : GeometryCollection {
		static MultiPoint() {
			// Runs once, before the type is first used, and limits the collection's members to
			// Point.
			typeLimits = new Type[] {typeof(Point)} ;
		}
	}
}
