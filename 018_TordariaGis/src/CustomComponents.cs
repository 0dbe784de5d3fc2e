/*
 * Describes a type to be built at run time, either from an assembly named by AssemblyName or from
 * one loaded from the path AssemblyFile, and groups such descriptions into named libraries. Both
 * CreateInstance overloads try AssemblyName first and use AssemblyFile only when AssemblyName is
 * null or empty. Neither reports why it failed: each returns null when nothing is configured, when
 * the type is not found or when any exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Tordaria.Gis
{
	public class CustomComponent
	{
		public string AssemblyName { get; set; }

		public string ClassName { get; set; }

		public string AssemblyFile { get; set; }
			
        public object CreateInstance()
        {
            try
            {
                if (!string.IsNullOrEmpty(AssemblyName) && ClassName != "")
                {
                    var xass = Assembly.Load(AssemblyName);
                    // Looks up ClassName case-sensitively and runs its parameterless constructor;
                    // a name not found in the assembly yields null.
                    return xass.CreateInstance(ClassName);
                }
                if (AssemblyFile != "" && ClassName != "")
                {
                    var xass = Assembly.LoadFile(AssemblyFile);
                    return xass.CreateInstance(ClassName);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object CreateInstance(Object[] ctorParams)
        {
            try
            {
                if (!string.IsNullOrEmpty(AssemblyName) && ClassName != "")
                {
                    var xass = Assembly.Load(AssemblyName);
                    // The default binder picks the constructor whose parameters match the count
                    // and runtime types of ctorParams, so an empty array asks for the
                    // parameterless one.
                    return xass.CreateInstance(ClassName,
                                               false, BindingFlags.CreateInstance, null,
                                               ctorParams, null, null);
                }
                else if (AssemblyFile != "" && ClassName != "")
                {
                    var xass = Assembly.LoadFile(AssemblyFile);
                    return xass.CreateInstance(ClassName,
                                               false, BindingFlags.CreateInstance, null,
                                               ctorParams, null, null);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
	} // end class

	/// <summary>
	/// a dictionary of custom component dictionaries aka libraries.
	/// </summary>
	public class CustomComponents : Dictionary<string, Dictionary<string, CustomComponent>>
	{
	}
}
