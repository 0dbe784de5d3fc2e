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
                // On any load failure the previous document is kept and false is returned.
                _xDoc = (Document)XamlReader.Load(docStr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void SaveDocument(string fileName)
        {
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                XamlWriter.Save(_xDoc, fs);
            }
        }

    }
}
