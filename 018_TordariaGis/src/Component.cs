/*
 * Holds where a class lives and creates an instance of it by reflection. Both CreateInstance
 * overloads try AssemblyName first, loaded by display name, and fall back to AssemblyFile, loaded
 * from a path, only when the name is empty. ClassName is required either way.
 */
using System;

namespace Tordaria.Gis
{
    public class Component
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AssemblyFile { get; set; }

        /// <summary>
        /// Returns null instead of throwing in three cases: no assembly source is paired with
        /// ClassName, the type is not found, or loading or construction fails.
        /// </summary>
        public object CreateInstance()
        {
            try
            {
                if (!string.IsNullOrEmpty(AssemblyName) && !string.IsNullOrEmpty(ClassName))
                {
                    var l = System.Reflection.Assembly.Load(AssemblyName);
                    return l.CreateInstance(ClassName);
                }
                else if (!string.IsNullOrEmpty(AssemblyFile) && !string.IsNullOrEmpty(ClassName))
                {
                    var l = System.Reflection.Assembly.LoadFile(AssemblyFile);
                    return l.CreateInstance(ClassName);
                }
                else return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Works like the parameterless overload, but the constructor is chosen to fit ctorParams.
        /// </summary>
        public object CreateInstance(object[] ctorParams)
        {
            try
            {
                if (!string.IsNullOrEmpty(AssemblyName) && !string.IsNullOrEmpty(ClassName))
                {
                    var l = System.Reflection.Assembly.Load(AssemblyName);
                    // Passing false makes the class name lookup case-sensitive.
                    return l.CreateInstance(ClassName, false,
                        System.Reflection.BindingFlags.CreateInstance,
                        null, ctorParams, null, null);
                }
                else if (!string.IsNullOrEmpty(AssemblyFile) && !string.IsNullOrEmpty(ClassName))
                {
                    var l = System.Reflection.Assembly.LoadFile(AssemblyFile);
                    return l.CreateInstance(ClassName, false, 
                        System.Reflection.BindingFlags.CreateInstance, 
                        null, ctorParams, null, null);
                }
                else return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
