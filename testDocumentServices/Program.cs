/*
 * Checks which type an object reports at run time when it is reached through a base-class
 * variable, then builds a nested settings object graph with object and collection initializers.
 * Main runs the two type checks first and then calls testDoc, which needs no earlier state.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace testDocumentServices
{
    class Program
    {
        static void Main(string[] args)
        {
            ChildClass childInstance = new ChildClass();
            BaseClass baseInstance = childInstance;
            BaseClass samebaseInstance = childInstance;

            // GetType returns the runtime type, so a ChildClass held in a BaseClass variable still
            // reports ChildClass; test1 is true here and "base ok" is not printed.
            bool test1 = samebaseInstance.GetType() != typeof(BaseClass);
            if (!test1) Console.WriteLine("base ok");

            // The runtime type matches ChildClass exactly, so test1 becomes false and "child ok"
            // is printed.
            test1 = childInstance.GetType() != typeof(ChildClass);
            if (!test1) Console.WriteLine("child ok");

            testDocumentServices.test1.testDoc();
        }
    }

    public class test1
    {

        public static void testDoc()
        {
            Tordaria.Gis.Support.SystemEnvironmentPersistables doc;

            // Each {key, value} pair inside a collection initializer becomes an Add(key, value)
            // call on that collection, so entries are added in the order written, and
            // ProjectionTransforms is added with a null value.
            doc = new Tordaria.Gis.Support.SystemEnvironmentPersistables()
            {
                Settings = new Tordaria.Gis.GisSettings()
                {
                    {"Version","0.8 beta" }
                },
                Components = new Tordaria.Gis.CustomComponents(){
                    {"GridDataDecoders",new Tordaria.Gis.CustomComponentSet(){{"cit",new Tordaria.Gis.CustomComponent()
                        {
                            AssemblyFile=@"D:\My Documents\C#.NET\Tordaria.Gis\ImagingServices\Cit\bin\Release\Tordaria.Gis.ImagingServices.Cit.dll",
                            AssemblyName="Tordaria.Gis.ImagingServices.Cit",
                            ClassName="CitBitmapDecoder"
                        }},{"tiff",new Tordaria.Gis.CustomComponent()
                        {
                            AssemblyFile = @"D:\My Documents\C#.NET\Tordaria.Gis\ImagingServices\Tiff\bin\Release\Tordaria.Gis.Imaging.Tiff.dll",
                            AssemblyName="Tordaria.Gis.Imaging.Tiff",
                            ClassName="Decoder"
                        }}}
                    },
                    {"ProjectionTransforms",null}
                },
                Libraries = new Tordaria.Gis.GisLibraries()
                { SRSLibrary = new Tordaria.Gis.CoordinateSystemLibrary() }
            };
        }
    }

    public class BaseClass
    {
    }

    public class ChildClass : BaseClass
    {
    }
}
