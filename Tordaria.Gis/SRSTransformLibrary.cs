/*
 * Holds the transforms between reference systems as a data contract, declaring the concrete
 * transform types it may contain as known types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis
{
   [DataContract(Name = "SrsTransformLibrary")]
   [KnownType(typeof(GeographicGeocentricTransform))]
   [KnownType(typeof(MeasureUnitTransform))]
   [KnownType(typeof(BursaWolfGeographicTransform))]
   [KnownType(typeof(StandardMolodenskyTransform))]
   [KnownType(typeof(XYQuadrantTransform))]
   public class SRSTransformLibrary
   {
      protected TransformList _transforms;

      public SRSTransformLibrary()
      {
         this._transforms = new TransformList();
      }

      /// <summary>
      /// The member is named CrsList, the same name the coordinate system library gives its list.
      /// </summary>
      [DataMember(Name = "CrsList")]
      public TransformList Transformations
      {
         get
         {
            return _transforms;
         }
         set
         {
            if (value == null)
               throw new ArgumentException("Transforms can't be null");

            _transforms = value;
         }
      }

      public void Add(IEnumerable<SRSTransform> anotherTransformList)
      {
         // Unlike the coordinate system library, each transform is appended with no check for
         // duplicates.
         foreach (var transform in anotherTransformList)
         {
            Transformations.Add(transform);
         }
      }
   }
}
