/*
 * Builds a transformation between two coordinate systems: a static constructor loads an XML file
 * found beside the assembly holding CSTPNode, and CreateFromCoordinateSystems hands the shared
 * _transforms list to SearchTrasform, returning one step directly or several as a
 * ChainedTransform.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;

using Tordaria.Gis.ReferenceSystems;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public class CoordinateTransformationFactory
    {
        // global variables used in initiallization process
        static List<SRSTransform> _transforms;

        // initiallization
        static CoordinateTransformationFactory()
        {
            CSTPNode node = new CSTPNode(null, null);
            // The throwaway node only supplies a type whose assembly locates the file.
            Assembly assembly= Assembly.GetAssembly(node.GetType());
            FileInfo fileInfo=new FileInfo(assembly.Location);
            string filename = fileInfo.Directory+@"\transf.xtr";
            //parse transformations from an XML file
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops Load from fetching external resources such as DTDs.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
        }

        public static SRSTransform CreateFromCoordinateSystems(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            SearchTrasform searchTrasform = new SearchTrasform(_transforms);
            List<SRSTransform> list = searchTrasform.Search(sourceCS, targetCS);

            // Search returns null when no path reaches the source system.
            if (list == null)
                throw new ArgumentException("transformation not found");

            if (list.Count == 1)
                return list[0];

            return new ChainedTransform(sourceCS, targetCS, list);
        }
    }
}
