/*
 * Builds the S-JTSK projected system in two axis conventions, plus a standalone geographic system
 * on the Krovak datum, as fresh object graphs per call. Both projected variants share the same
 * Krovak projection, Baltic vertical datum metadata and a nested Krovak geographic system with the
 * RoundedFerro prime meridian. They differ in authority, axis orientation and envelope sign, and
 * CUZK entries use AuthorityCode -1 throughout.
 */
using System;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ReferenceSystemServices;
namespace testSRST
{
	public class testSRSJtsk
	{

		/// <summary>
		/// Axes point South and West, and the default envelope uses positive coordinates from
		/// 431680 to 904554 and from 935198 to 1227672, in meters.
		/// </summary>
		public static ProjectedCoordinateSystem createJTSK_2065()
		{
			ProjectedCoordinateSystem srs;
			// The nested geographic system sets no Unit, unlike createGeogCS_krovak, which sets
			// AngularUnit.Degrees.
			srs = new ProjectedCoordinateSystem {
				Axes = new AxisList {
					new Axis {Name = "X", Orientation = Axis.South},
					new Axis {Name = "Y", Orientation = Axis.West}
				},
				Metadata = new Metadata {
					Name = "s-jtsk",Authority = "EPSG",AuthorityCode = 2065,Abbreviation = "s-jtsk",Alias = "s-jtsk",Remarks = "Czech civil national projected coordinate system"
				},
				DefaultEnvelope = new BoundingBox {
					Left = 431680,Bottom = 935198,Right = 904554,Top = 1227672
				},
				VerticalDatum = new VerticalDatum {
					Type = VerticalDatum.Unspecified,VerticalUnit = DistanceUnit.Meter,Metadata = new Metadata {
						Name = "balt po vyrovnani",
						Abbreviation = "bpv",
						Authority = "CUZK",
						AuthorityCode =- 1,
						Alias = "bpv",
						Remarks = "baltic after correction, replaces Austrian-Hungarian monarchy Trieste"
					}
				},
				Unit = DistanceUnit.Meter,
				Projection = new Projection {
					ClassName = "Krovak",
					Metadata = new Metadata {
						Name = "Krovak projection",
						Authority = "CUZK",
						AuthorityCode =- 1,
						Abbreviation = "krovak",
						Remarks = "special projection, conformal cone - gauss sphere - bessel ellipsoid"
					}
				},
			
				GeographicCoordinateSystem = new GeographicCoordinateSystem {
					Datum = HorizontalDatum.Krovak,
					Axes = new AxisList {
						new Axis {Name = "E", Orientation = Axis.East},
						new Axis {Name = "N", Orientation = Axis.North}
					},
					PrimeMeridian = PrimeMeridians.RoundedFerro,
				
					Metadata = new Metadata {
						Name = "Krovak geographic space",
						Authority = "CUZK",
						AuthorityCode =- 1
					}
				}
			};
			return srs;
		}


		/// <summary>
		/// Axes point East and North, and the envelope is the 2065 envelope negated: its Left
		/// 431680 becomes Right -431680 here, and its Top 1227672 becomes Bottom -1227672.
		/// </summary>
		public static ProjectedCoordinateSystem createJTSK_49()
		{
			ProjectedCoordinateSystem srs;
			// Apart from Metadata, Axes and DefaultEnvelope, this initializer matches
			// createJTSK_2065 field for field, so a change to the shared parts must be repeated in
			// both to keep them alike.
			srs = new ProjectedCoordinateSystem {
				Axes = new AxisList {
					new Axis {Name = "X", Orientation = Axis.East},
					new Axis {Name = "Y", Orientation = Axis.North}
				},
				Metadata = new Metadata {
					Name = "s-jtsk",
					Authority = "INGR",
					AuthorityCode = 49,
					Abbreviation = "s-jtsk",
					Alias = "s-jtsk ingr",
					Remarks = "Czech civil national projected coordinate system, intergraph definition"
				},

				DefaultEnvelope = new BoundingBox {
					Left =- 904554,
					Bottom =- 1227672,
					Right =- 431680,
					Top =- 935198
				},
				VerticalDatum = new VerticalDatum {
					Type = VerticalDatum.Unspecified,
					VerticalUnit = DistanceUnit.Meter,
				
					Metadata = new Metadata {
						Name = "balt po vyrovnani",
						Abbreviation = "bpv",
						Authority = "CUZK",
						AuthorityCode =- 1,
						Alias = "bpv",
						Remarks = "baltic after correction, replaces Austrian-Hungarian monarchy Trieste"
					}
				},
				Unit = DistanceUnit.Meter,
				Projection = new Projection {
					ClassName = "Krovak",
					Metadata = new Metadata {
						Name = "Krovak projection",
						Authority = "CUZK",
						AuthorityCode =- 1,
						Abbreviation = "krovak",
						Remarks = "special projection, conformal cone - gauss sphere - bessel ellipsoid"
					}
				},
			
				GeographicCoordinateSystem = new GeographicCoordinateSystem {
					Datum = HorizontalDatum.Krovak,
					Axes = new AxisList {
						new Axis {Name = "E", Orientation = Axis.East},
						new Axis {Name = "N", Orientation = Axis.North}
					},
					PrimeMeridian = PrimeMeridians.RoundedFerro,
				
					Metadata = new Metadata {
						Name = "Krovak geographic space",
						Authority = "CUZK",
						AuthorityCode =- 1
					}
				}
			};
			return srs;
		}
		

		/// <summary>
		/// Serves as the Source of the transform in testBursaWolfTransform; unlike the systems
		/// nested in the projected factories, it sets Unit to degrees and carries a Remarks entry.
		/// </summary>
		public static GeographicCoordinateSystem createGeogCS_krovak()
		{
			GeographicCoordinateSystem result = new GeographicCoordinateSystem {
				Unit = AngularUnit.Degrees,
				Datum = HorizontalDatum.Krovak,
				Axes = new AxisList {
					new Axis {Name = "E", Orientation = Axis.East},
					new Axis {Name = "N", Orientation = Axis.North}
				},
				PrimeMeridian = PrimeMeridians.RoundedFerro,
				Metadata = new Metadata {
					Name = "Krovak geographics coordinate system",
					Authority = "CUZK",
					AuthorityCode =- 1,
					Remarks = "this geographic coordinate system is based on Bessel ellipsoid with special prime meridian"
				}
			};
			return result;
		}
	
	
	}
}
