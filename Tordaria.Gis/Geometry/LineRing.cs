/*
 * Holds the coordinate list of a closed ring as a Surface, checks on assignment that the list is
 * long enough and closed, and computes the envelope from that list.
 */
using System;

namespace Tordaria.Gis.Geometry
{
    public class LineRing : Surface 
    {
        private Support.CoordinateList  _CoordinateList;

        public Support.CoordinateList coordList
        {
            get { return _CoordinateList;}
            set { 
                // Four is the fewest points a closed ring can have: three corners plus the
                // repeated start. A null value throws NullReferenceException here, before either
                // check runs.
                if (value.Count < 4 ) throw new ArgumentException("coordList for "+GetType().ToString() +" must have at least 4 points");
                if (!value.startPoint.Equals(value.endPoint ,value.dimension )) throw new ArgumentException("coordList for " + GetType().ToString() + " endPoint != startPoint");
                
                _CoordinateList = value; }
        }

        internal override Support.BoundingBox getEnvelope()
        {
            // NOTICE: This method invalidates the bbox if somebody changes a coord in the list!
            _envelope = _CoordinateList.getEnvelope();
            return _envelope;
        }
    }
}
