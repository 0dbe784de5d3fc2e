/*
 * Builds a Bursa-Wolf geographic transform from the Krovak geographic system to WGS84 geographic.
 * It uses the factories in testSRSJtsk and testSRSEquirectangularProj, and testMe casts the result
 * back to its concrete type.
 */
using System.Windows;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace testSRST
{
    //////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////
    // TEST TRANSFORM                                                  <
    //////////////////////////////////////////////////////////////////

    public class testBursaWolfTransform
    {
        /// <summary>
        /// Each call creates fresh Source and Target objects through the two factories, so separate
        /// transforms never share coordinate-system instances.
        /// </summary>
        public static SRSTransform CreateTransform_jtsk_wgs84()
        {

            // Rotations are read in arc seconds and translations in meters, per the two unit
            // properties; ScaleFactor has no unit property of its own.
            BursaWolfGeographicTransform result = new BursaWolfGeographicTransform()
            {
                AngularParameterUnit = AngularUnit.Seconds,
                DistanceParameterUnit = DistanceUnit.Meter,
                Source = testSRSJtsk.createGeogCS_krovak(),
                Target = testSRSEquirectangularProj.createGeogCS_4326(),
                Parameters = new TransformParameters() { 
                                                        {"RotationX",-4.99819},
                                                        {"RotationY",-1.58669},
                                                        {"RotationZ",-5.2613},
                                                        {"TranslationX",570.83},
                                                        {"TranslationY",85.668},
                                                        {"TranslationZ",462.843},
                                                        {"ScaleFactor",0.00000365}
                                                      }
            };

            return result;
        }

        public static void testMe()
        {
            // The cast succeeds because CreateTransform_jtsk_wgs84 always returns a
            // BursaWolfGeographicTransform behind its SRSTransform return type.
            BursaWolfGeographicTransform tx = (BursaWolfGeographicTransform)CreateTransform_jtsk_wgs84();
        }
        
    }


    //end class testBursaWolfTransform
}
