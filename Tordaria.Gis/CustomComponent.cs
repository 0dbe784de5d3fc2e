using System;
using System.Reflection;
using System.Dynamic;
using System.Runtime.CompilerServices;
using Tordaria.Gis.Support;

namespace Tordaria.Gis
{
   /// <summary>
   /// This class enables us to dynamically create custom components
   /// through IoC based on reflected type information.  
   /// </summary>
   

   public class CustomComponent
   {
      public string AssemblyName { get; set; }
      public string ClassName { get; set; }
      public string AssemblyFile { get; set; }

      /// <summary>
      /// This function can be called without providing any parameters.  
      /// It will create an instance of the assembly based on the 
      /// information contained within this object.
      /// </summary>
      /// <returns>returns the instance </returns>
      public object CreateInstance()
      {
         // Every load or creation failure is swallowed and turned into null, so a null result
         // cannot tell a bad path from a missing class.
         try
         {
            // AssemblyName takes precedence; AssemblyFile is tried only when AssemblyName is null
            // or empty.
            if (!string.IsNullOrEmpty(this.AssemblyName) && !string.IsNullOrEmpty(this.ClassName))
            {
               Assembly inferTran = Assembly.Load(this.AssemblyName);
               // Assembly.CreateInstance returns null rather than throwing when the class name is
               // not found.
               return inferTran.CreateInstance(this.ClassName);
            }
            else if (!string.IsNullOrEmpty(this.AssemblyFile) && !string.IsNullOrEmpty(this.ClassName))
            {
               // LoadFile expects an absolute path to the assembly file.
               Assembly inferTran = Assembly.LoadFile(this.AssemblyFile);
               return inferTran.CreateInstance(this.ClassName);
            }
            else
               return null;
         }
         catch (Exception)
         {
            return null;
         }
      }

      /// <summary>
      /// creates an instance of the assembly, while passing a set of 
      /// predefined parameters to the constructor
      /// </summary>
      /// <param name="ctorParams"></param>
      /// <returns></returns>
      public object CreateInstance(object[] ctorParams)
      {
         // Same lookup order and null-on-failure rule as the parameterless overload.
         try
         {
            if (!string.IsNullOrEmpty(this.AssemblyName) && !string.IsNullOrEmpty(this.ClassName))
            {
               Assembly inferTran = Assembly.Load(this.AssemblyName);
               // A case-sensitive class name match is used, and the constructor is chosen by the
               // runtime types of ctorParams.
               return inferTran.CreateInstance(this.ClassName,
                  false,
                  BindingFlags.CreateInstance,
                  null,
                  ctorParams,
                  null,
                  null);
            }
            else if (!string.IsNullOrEmpty(this.AssemblyFile) && !string.IsNullOrEmpty(this.ClassName))
            {
               Assembly inferTran = Assembly.LoadFile(this.AssemblyFile);
               return inferTran.CreateInstance(this.ClassName,
                  false,
                  BindingFlags.CreateInstance,
                  null,
                  ctorParams,
                  null,
                  null);
            }
            else
               return null;
         }
         catch (Exception)
         {
            return null;
         }
      }
   }
}
