/*
 * Holds a bit mask of options for EqualParams. Each preset sets one bit, and | or Prepare builds a
 * combined mask.
 */
using System;

namespace Tordaria.Gis.ReferenceSystemServices
{
  public class CsCompareType
  {
    public static readonly CsCompareType CompareAllParams = new CsCompareType(0x0000);
    public static readonly CsCompareType SkipStorageUnits = new CsCompareType(0x0001);
    public static readonly CsCompareType SkipMeridian = new CsCompareType(0x0002);
    public static readonly CsCompareType SkipProjectionAxesOrientation = new CsCompareType(0x0004);

    private Int32 _compareMask = 0;
    private CsCompareType(params CsCompareType[] cmask)
    {
      // Masks are added, so SkipStorageUnits | SkipMeridian gives 1 + 2 = 3.
      foreach(CsCompareType item in cmask)
        _compareMask += item._compareMask;
    }
    private CsCompareType(Int32 mask)
    {
      _compareMask = mask;
    }
    public static CsCompareType Prepare(params CsCompareType[] ctypes)
    {
      return new CsCompareType(ctypes);
    }
    /// <summary>
    /// == tests whether the masks overlap, not whether they are equal. With mask 3, comparing
    /// against SkipMeridian gives 3 &amp; 2 = 2, so the result is true. CompareAllParams (mask 0)
    /// never matches anything.
    /// </summary>
    public static bool operator == (CsCompareType left, CsCompareType right)
    {
      return (left._compareMask & right._compareMask) != 0;
    }
    public static bool operator != (CsCompareType left, CsCompareType right)
    {
      return (left._compareMask & right._compareMask) == 0;
    }

    public static CsCompareType operator | (CsCompareType left, CsCompareType right)
    {
      return new CsCompareType(left, right);
    }

    /// <summary>
    /// Equals and GetHashCode stay reference-based and do not follow the mask logic that == uses.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }
  }
}
