using System;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
	/// <summary>
	/// A map paper unit e.g. millimetre, centimetre, meter, inch 
	/// </summary>
	public class MapPaperUnit
	{	// unit as measured by meters 
		/// <summary>
		/// Length of one unit in meters, e.g. 0.001 for millimetre or 0.0254 for inch.
		/// </summary>
		private double _MetersPerUnit;

		// unit name displayed in the paper
		private string _name;

		// additional remarks
		private string _remarks;

		public MapPaperUnit(
			double metersPerUnit,
			string name,
			string remarks)
		{	_MetersPerUnit = metersPerUnit;
			_name = name;
			_remarks = remarks; 
		}

		/// <summary>
		/// the meters as base unit
		/// </summary>
		public double MetersPerUnit
		{ get{ return _MetersPerUnit; }
			// No range check; zero or negative values are stored as given.
			set{ _MetersPerUnit = value; }
		}

		/// <summary>
		/// the unit name in the paper
		/// </summary>
		public string Name
		{ get{ return _name; }
		  // Only the empty string is rejected here; null passes, and the constructor checks
		  // nothing.
		  set{	if (value == "") 
					throw (new System.ArgumentException ("invalid unit name"));
				_name = value; 
		  }
		}
		/// <summary>
		/// the remarks
		/// </summary>
		public string Remarks
		{ get{ return _remarks; }
			set{ _remarks = value; }
		}
	}
}
