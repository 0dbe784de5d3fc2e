using System.Data.Common;
using System.Dynamic;
using System.Runtime.Serialization;
using Tordaria.Gis;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Support;
using Tordaria.Gis.DataServices;

namespace Tordaria.Gis.DocumentServices
{
   /// <summary>
   /// Only members marked DataMember are written by the data contract serializer, so each of the
   /// properties below carries it to be saved with a project by that serializer.
   /// </summary>
   [DataContract]
   public class Project 
   {

      #region PersistentVariables
         [DataMember]
         public ProjectMetadata Metadata { get; set; }
         [DataMember]
         public ProjectEnvironmentPersistables ProjectPersistables { get; set; }
         
         #region Collections
            [DataMember]
            public DataConnectionPool DataConnections { get; set; }
            [DataMember]
            public DataCommandPool DataCommands { get; set; }
         #endregion
      #endregion

      /// <summary>
      /// Every collection starts non-null, so callers can add to them right after construction.
      /// </summary>
      public Project()
      {
         ProjectPersistables = new ProjectEnvironmentPersistables();
         DataConnections = new DataConnectionPool();
         DataCommands = new DataCommandPool();
         Metadata = new ProjectMetadata();
      }
   }
}
