/*
 * Holds process-wide GIS state: settings, custom components and libraries read from a JSON file
 * beside the assembly, plus the active project document. The static constructor runs _load on
 * first access to any member, so when the file is absent these three stay null. Projects come in
 * through OpenProject and go out through SaveProject as XAML.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Windows.Markup;
using Tordaria.Gis.DocumentServices;

namespace Tordaria.Gis
{
	public static class Environment
	{
		public static GisSettings Settings { get; private set; }

		public static CustomComponents Components { get; private set; }

		public static GisLibraries Libraries { get; private set; }

		public static Project ActiveProject
		{
			get { return _xDoc; }
		}

		private static Project _xDoc;

		static Environment()
		{
			_load();
			string x = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public static bool OpenProject(Stream docStr)
		{
			try
			{
                // The cast runs before the assignment, so a stream that fails to parse or yields
                // another type leaves the previous project in place and returns false.
                _xDoc = (Project)XamlReader.Load(docStr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void SaveProject(Stream docStr)
        {
            XamlWriter.Save(_xDoc, docStr);
        }

        public static bool OpenLibrary(Stream docStr)
		{
			return false;
        }

        private static void _load()
		{
			string path = GetSystemPath();
			if (path == null)
			{
				return;
			}
			var file = new FileStream(path, FileMode.Open, FileAccess.Read);
			var jsSter = new DataContractJsonSerializer(typeof(Support.EnvironmentPersistables));
			var xStuff = (Support.EnvironmentPersistables)jsSter.ReadObject(file);
			Settings = xStuff.Settings;
			Components = xStuff.Components;
			Libraries = xStuff.Libraries;
			file.Close();
		}

		private static bool _save()
		{
			string path = GetSystemPath();
			if (path == null)
			{
				return false;
			}
			var xStuff = new Support.EnvironmentPersistables();
			xStuff.Settings = Settings;
			xStuff.Components = Components;
			xStuff.Libraries = Libraries;

			var jsSter = new DataContractJsonSerializer(typeof(Support.EnvironmentPersistables));
			// Serializing into memory before the file is opened means a serializer failure never
			// truncates the existing file, which FileMode.Create empties on open.
			var tmpStr = new MemoryStream();
			jsSter.WriteObject(tmpStr, xStuff);

			var file = new FileStream(path, FileMode.Create, FileAccess.Write);
			file.Write(tmpStr.ToArray(), 0, (int)tmpStr.Length);
			file.Close();
			return true;
		}

		public static string GetSystemPath()
		{
			var xStuff = new Support.EnvironmentPersistables();
			Assembly thisExe = Assembly.GetAssembly(xStuff.GetType());
			var file = new FileInfo(thisExe.Location);
			// Returns null rather than the path when the file does not exist, which both _load and
			// _save treat as nothing to do.
			string path = file.Directory + @"\Tordaria.Gis.Environment.json";
			return File.Exists(path) ? path : null;
		}
	} // end class

	public class GisLibraries
	{
        public CoordinateSystemLibrary SRSLibrary { get; set; }
	}
}
