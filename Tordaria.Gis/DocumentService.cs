using System.IO;
using System.Windows.Markup;

namespace Tordaria.Gis
{
    public static class DocumentService
    {
        static Document _xDoc;

        static DocumentService()
        {
            _xDoc = new Document();
        }

        public static Document Document
        {
            get { return _xDoc; }
        }

        public static bool LoadDocument(Stream docStr)
        {
            try
            {
                _xDoc = (Document)LoadPersisted(docStr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a document or project that XamlWriter wrote. XAML can name any type, so the text is
        /// read through once first and refused where it holds an object of another type than this
        /// library's, a value type, a string, a generic collection of the framework, x:Null or
        /// x:Array, or where it calls a factory method.
        /// </summary>
        internal static object LoadPersisted(Stream docStr)
        {
            MemoryStream data = new MemoryStream();
            docStr.CopyTo(data);
            data.Position = 0;
            System.Xaml.XamlXmlReader check = new System.Xaml.XamlXmlReader(data);
            while (check.Read())
            {
                if (check.NodeType == System.Xaml.XamlNodeType.StartMember && check.Member == System.Xaml.XamlLanguage.FactoryMethod ||
                    check.NodeType == System.Xaml.XamlNodeType.StartObject && !isPersisted(check.Type))
                    throw new System.ArgumentException("not a type of a document or project: " + check.Type);
            }
            data.Position = 0;
            return XamlReader.Load(data);
        }

        static bool isPersisted(System.Xaml.XamlType type)
        {
            System.Type t = type.UnderlyingType;
            return type == System.Xaml.XamlLanguage.Null || type == System.Xaml.XamlLanguage.Array || t != null &&
                (t.Assembly == typeof(Document).Assembly || t.IsValueType || t == typeof(string) ||
                 t.Assembly == typeof(object).Assembly && t.Namespace == "System.Collections.Generic");
        }

        public static void SaveDocument(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                XamlWriter.Save(_xDoc, fs);
            }
        }

    }
}
