/*
 * Defines a contract for stream serialization of geometries: one Deserialize that yields the base
 * type, one Serialize overload per concrete geometry kind, and a settable ignoreUnsupported flag.
 */
using OGC.SFS.Plus;
using System.IO;

namespace GeometryFactory
{
	public interface IBinaryFormatter
	{
		bool ignoreUnsupported
		{
			get;set;
		}
		/// <summary>
		/// Callers receive geometryBase and must inspect or cast it to reach the concrete geometry
		/// type.
		/// </summary>
		geometryBase Deserialize(Stream serializationStream);
		/// <summary>
		/// Overloads are picked by static type, so a variable typed geometryBase matches none of
		/// them and must be cast first.
		/// </summary>
		void Serialize(Stream serializationStream, pointGeometry Geometry);
		void Serialize(Stream serializationStream, arcGeometry Geometry);
		void Serialize(Stream serializationStream, lineStringGeometry Geometry);
		void Serialize(Stream serializationStream, pathGeometry Geometry);
		void Serialize(Stream serializationStream, pathRingGeometry Geometry);
		void Serialize(Stream serializationStream, lineRingGeometry Geometry);
		void Serialize(Stream serializationStream, polygonGeometry Geometry);
		void Serialize(Stream serializationStream, textGeometry Geometry);
		void Serialize(Stream serializationStream, multiPointGeometry Geometry);
		void Serialize(Stream serializationStream, multiLineGeometry Geometry);
		void Serialize(Stream serializationStream, multiAreaGeometry Geometry);
		void Serialize(Stream serializationStream, multiTextGeometry Geometry);
		void Serialize(Stream serializationStream, multiAnyGeometry Geometry);
	}
}
