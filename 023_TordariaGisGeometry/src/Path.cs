/*
 * Path chains Arc and LineString parts end to start: Add refuses a part whose own start and end
 * coincide, and, after the first part, one whose start differs from the previous part's end.
 */
using System;

namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// Summary description for Path.
	/// </summary>
	public class Path : GeometryCollection
	{
		public Path()
		{
			allowedTypes = new Type[] {typeof(Arc),typeof(LineString)};
		}

    public override void Add(GeometryBase oGeom)
    {
      // This cast runs before base.Add validates the type, so a geometry that is not a Curve fails
      // here with an InvalidCastException.
      Curve pathComponent = (Curve)oGeom;
      if (pathComponent.coordList.startPoint.Equals(pathComponent.coordList.endPoint, pathComponent.coordList.dimension))
        throw (new System.ArgumentException("can't add geometry which startPoint = endPoint (enclosed)"));
      if (this.Count == 0)
      {
        base.Add(oGeom);
        return;
      }
      pathComponent = (Curve)this[this.Count - 1];
      if (!pathComponent.coordList.endPoint.Equals(((Curve)oGeom).coordList.startPoint, pathComponent.coordList.dimension))
        throw (new System.ArgumentException("can't add geometry which startPoint don't match polylineGeometry last component endPoint"));
      base.Add(oGeom);
    }
	}
}
