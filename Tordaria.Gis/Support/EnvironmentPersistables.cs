/*
 * Gives every environment kind the same saved settings, components and libraries through one base
 * class whose constructor creates all three, so none starts null.
 */
using System.Dynamic;
using System.Runtime.Serialization;

namespace Tordaria.Gis.Support
{

   [DataContract]
   public abstract class EnvironmentPersistablesBase
   {
      #region Properties
      [DataMember]
      public GisSettings Settings { get; set; }

      /// <summary>
      /// Not a DataMember, so the parent link is not written with the other members.
      /// </summary>
      public EnvironmentPersistablesBase ParentPersistable { get; set; }

      #region Fields
      [DataMember]
      public CustomComponents Components { get; set; }
      [DataMember]
      public GisLibraries Libraries { get; set; }
      #endregion
      #endregion

      /// <summary>
      /// Runs before each derived constructor, so Components exists when the fixed system kind adds
      /// to it.
      /// </summary>
      public EnvironmentPersistablesBase()
      {
         Libraries = new GisLibraries();
         Settings = new GisSettings();
         Components = new CustomComponents();
      }
   }

   public class FixedSystemEnvironmentPersistables : EnvironmentPersistablesBase
   {
      public FixedSystemEnvironmentPersistables()
      {
         // Only the fixed system kind seeds these three empty component sets; the other kinds add
         // none.
         Components.Add("GridDataDecoders", new CustomComponentSet());
         Components.Add("ProjectionTransforms", new CustomComponentSet());
         Components.Add("SpatialDataProviders", new CustomComponentSet());
      }
   }

   public class SystemEnvironmentPersistables : EnvironmentPersistablesBase
   {
      public SystemEnvironmentPersistables()
      {
      }
   }

   public class UserEnvironmentPersistables : EnvironmentPersistablesBase
   {
      public UserEnvironmentPersistables()
      {
      }

   }

   public class ProjectEnvironmentPersistables : EnvironmentPersistablesBase
   {
      public ProjectEnvironmentPersistables()
      {
      }
   }
}
