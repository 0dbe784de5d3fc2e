/*
 * A list of Axis objects with one extra check. EqualParams walks this list and, for each axis,
 * looks for an axis of the same name in the other list. It returns false at the first name it
 * cannot find, or at the first orientation mismatch unless orientation is skipped.
 */
namespace Tordaria.Gis.ReferenceSystemServices {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a strongly-typed list of axes that can be accessed by index. 
    /// </summary>
    public class AxisList : List<Axis> {
        public AxisList() {}
        
        public AxisList(IEnumerable<Axis> axes)
            : base(axes) { }

        public bool EqualParams(AxisList otherAxisList , CsCompareType compareType) {

            foreach(Axis thisAxis in this) { 
                bool equalAxisFound=false;
                foreach(Axis otherAxis in otherAxisList) {
                    // Names match case-insensitively through ToLower, and the check runs one way
                    // only. So this {X} against other {x, Y} returns true, and an empty list
                    // matches any list.
                    if(thisAxis.Name.ToLower()==otherAxis.Name.ToLower()) {
                        if(compareType!=CsCompareType.SkipProjectionAxesOrientation
                            && thisAxis.Orientation!=otherAxis.Orientation)
                            return false;
                        equalAxisFound=true;
                        break;
                    }
                }
                if(!equalAxisFound)
                    return false;
            }
            return true;
        }
    }
}
