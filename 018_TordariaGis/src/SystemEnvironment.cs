/*
 * Holds process-wide state. The static constructor loads the component registry once, and the
 * active project is read and written as XAML. Components stays null when the JSON file is absent,
 * and ActiveProject stays null until OpenProject succeeds.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Reflection;
using System.Windows.Markup;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis
{
    public static class SystemEnvironment
    {
        static private SystemComponents _components;
        static private Project _xDoc;

        static SystemEnvironment()
        {
            // If this throws, for example on malformed JSON, the exception surfaces as
            // TypeInitializationException and the class cannot be used for the rest of the
            // process.
            _load();
        }

        static public SystemComponents Components {
            get { return _components; }
        }

        static public CoordinateSystemLibrary SRSLibrary { get; set; }

        static public Project ActiveProject
        {
            get { return _xDoc; }            
        }

        static public bool OpenProject(Stream docStr)
        {
            try
            {
                // On failure the method returns false and the previous project stays active.
                _xDoc = (Project)XamlReader.Load(docStr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        static public void SaveProject(Stream docStr)
        {
            // Unlike OpenProject, this lets exceptions propagate.
            XamlWriter.Save(_xDoc, docStr);
        }

        static public bool OpenLibrary(Stream docStr)
        {
            return false;
        }

        static void _load()
        {
            Library l = new Library();
            // The Library instance only identifies this assembly, and the JSON file is looked for
            // in the same directory.
            Assembly a = Assembly.GetAssembly(l.GetType());
            FileInfo fi = new FileInfo(a.Location);
            string fp = fi.Directory + @"\System.Components.json";
            if (!File.Exists(fp)) return;

            FileStream Components = new FileStream(fp, FileMode.Open, FileAccess.Read);
            DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(SystemComponents));
            _components = (SystemComponents)json.ReadObject(Components);
            Components.Close();
        }

    }
}
