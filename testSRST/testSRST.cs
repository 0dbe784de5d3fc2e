/*
 * Round-trip checks for coordinate system and transformation objects: each static testMe builds
 * sample objects through helper factories, serializes them with XAML or DataContract JSON, and
 * reads them back. Nothing is compared or asserted, so the only signal is whether an exception
 * escapes. The JSON tests rewind each stream before reading, and two of them also re-read the
 * output after passing its bytes through a string and UTF-8.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Runtime.Serialization.Json;
using System.Text;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;


namespace testSRST
{
    public class testXamlTransform
    {
        public static void testMe()
        {
            SRSTransform trans_jtsk_wgs84 = testBursaWolfTransform.CreateTransform_jtsk_wgs84();

            // XamlWriter.Save writes the object graph as XAML text, and the cast after Parse
            // throws InvalidCastException if the parsed root is not an SRSTransform.
            string xaml = XamlWriter.Save(trans_jtsk_wgs84);
            SRSTransform transYourObject = (SRSTransform)XamlReader.Parse(xaml);
        }

    }


    public class testXamlSRS
    {
        public static void testMe()
        {
            // The results of these two factory calls are discarded; only the geographic system is
            // serialized.
            testSRSJtsk.createJTSK_2065();
            testSRSEquirectangularProj.createProjection_32662();
            GeographicCoordinateSystem gcs_wgs84 = testSRSEquirectangularProj.createGeogCS_4326();

            string xaml = XamlWriter.Save(gcs_wgs84);
            CoordinateSystem srsYourObject = (CoordinateSystem)XamlReader.Parse(xaml);
        }

    }


    public class testJsonSRS
    {
        public static void testMe()
        {
            // kreiranje test objekata
            MemoryStream streamJtsk = new MemoryStream();
            MemoryStream streamGcs = new MemoryStream();

            // Each serializer is bound to one declared type, so a stream must be read back by the
            // serializer that wrote it.
            DataContractJsonSerializer ser_Jtsk = new DataContractJsonSerializer(typeof(ProjectedCoordinateSystem));
            DataContractJsonSerializer ser_gcs = new DataContractJsonSerializer(typeof(GeographicCoordinateSystem));

            GeographicCoordinateSystem gcs = testSRSJtsk.createGeogCS_krovak();
            ProjectedCoordinateSystem jtsk = testSRSJtsk.createJTSK_49();

            ser_Jtsk.WriteObject(streamJtsk, jtsk);
            ser_gcs.WriteObject(streamGcs, gcs);

            // WriteObject leaves Position at the end of the stream, so reading without rewinding
            // would start past the data.
            streamJtsk.Position = 0;
            ProjectedCoordinateSystem rsystem = (ProjectedCoordinateSystem)ser_Jtsk.ReadObject(streamJtsk);

            // The bytes are decoded into a string with Encoding.Default, re-encoded as UTF-8 into
            // a fresh stream, and the serializer reads that copy.
            string json = System.Text.Encoding.Default.GetString(streamGcs.ToArray());
            streamGcs.Position = 0;
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            Byte[] bytes = encoding.GetBytes(json);
            MemoryStream gcsStream = new MemoryStream(bytes);
            GeographicCoordinateSystem gcs1 = (GeographicCoordinateSystem)ser_gcs.ReadObject(gcsStream);

        }
    }



    public class testJsonTransform
    {
        public static void testMe()
        {
            // kreiranje test objekata
            MemoryStream stream = new MemoryStream();
            MemoryStream streamProj = new MemoryStream();

            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(BursaWolfGeographicTransform));
            DataContractJsonSerializer serProj = new DataContractJsonSerializer(typeof(KrovakProjection));

            // The cast requires the factory to return a BursaWolfGeographicTransform, or it throws
            // InvalidCastException.
            BursaWolfGeographicTransform tr = (BursaWolfGeographicTransform)testBursaWolfTransform.CreateTransform_jtsk_wgs84();
            KrovakProjection krovakProj = new KrovakProjection(testSRSJtsk.createJTSK_2065());

            ser.WriteObject(stream, tr);
            serProj.WriteObject(streamProj, krovakProj);

            // Both streams are rewound before reading, for the same reason as in the previous
            // test.
            stream.Position = 0;
            streamProj.Position = 0;
            BursaWolfGeographicTransform t = (BursaWolfGeographicTransform)ser.ReadObject(stream);
            KrovakProjection proj = (KrovakProjection)serProj.ReadObject(streamProj);


            // The projection output takes the same string and UTF-8 path before a second read.
            string json = Encoding.Default.GetString(streamProj.ToArray());
            streamProj.Position = 0;
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] bytes = encoding.GetBytes(json);
            MemoryStream projStream = new MemoryStream(bytes);
            KrovakProjection target = (KrovakProjection)serProj.ReadObject(projStream);
        }
    }

}
