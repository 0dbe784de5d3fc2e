using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis
{
   [DataContract(Name="SrsLibrary")]
   [KnownType(typeof(GeocentricCoordinateSystem))]
   [KnownType(typeof(GeographicCoordinateSystem))]
   [KnownType(typeof(ProjectedCoordinateSystem))]
   public class CoordinateSystemLibrary
   {
      /// <summary>
      /// The backing list is never null: it is set in the constructor and the setter rejects null.
      /// </summary>
      protected List<CoordinateSystem> _cordinateSystems;

      public CoordinateSystemLibrary()
      {
         this._cordinateSystems = new List<CoordinateSystem>();
      }

      [DataMember(Name = "CrsList")]
      public List<CoordinateSystem> CoordinateSystems
      {
         get
         {
            return _cordinateSystems;
         }
         set
         {
            // Rejecting null keeps SearchBy and Add from failing on a missing list.
            if (value == null)
               throw new ArgumentException("Coordinate systems can't be null");

            _cordinateSystems = value;
         }
      }

      /// <summary>
      /// Given a pair of values to search by, this function returns a coordinate system
      /// with those attributes.  It will return null if none is found.  This is the primary 
      /// function used by the DataCommand to set itself up to appropriately translate data
      /// to the map projection.  
      /// 
      /// If the SRS is identified by id, which is possible through DataCommand args, this function
      /// should not be called since the SRS should be pulled directly from the map projection.
      /// </summary>
      /// <param name="authority"></param>
      /// <param name="code"></param>
      /// <returns></returns>
      public CoordinateSystem SearchBy(String authority, String code)
      {
         // Linear scan that returns the first match, so among duplicates the one added earliest
         // wins.
         foreach (var crs in this.CoordinateSystems)
         {
            if (crs.Metadata.Authority == authority)
            {
               // The code is compared as text, so "4326" matches an AuthorityCode of 4326, but "
               // 4326" does not.
               if (crs.Metadata.AuthorityCode.ToString() == code)
               {
                  return crs;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Skips an incoming system only when the first one with the same authority and code has
      /// equal parameters, ignoring storage units; otherwise it is appended, so one authority and
      /// code can appear more than once.
      /// </summary>
      public void Add(IEnumerable<CoordinateSystem> anotherSRSList)
      {
         foreach(var srs in anotherSRSList)
         {
            CoordinateSystem original = this.SearchBy(srs.Metadata.Authority, 
               srs.Metadata.AuthorityCode.ToString());
            if(original == null || original.EqualParams(srs, CsCompareType.SkipStorageUnits) == false)
               this.CoordinateSystems.Add(srs);
         }
      }
   }
}
