/*
 * Caches coordinate-system transforms in a list, finding them by full-parameter equality of source
 * and target plus direction, and asking SearchTransform for new ones on a miss, returning null
 * when none is found.
 */
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis
{
    public class SRSTransformPool
    {
        #region поля

        protected TransformList _cache;

        #endregion поля
        #region конструкторы

        public SRSTransformPool()
        {
            _cache = new TransformList();
        }

        #endregion конструкторы

        #region методы

        public void Clear()
        {
            _cache = new TransformList();
        }

        public SRSTransform GetTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, bool getInverseTransform)
        {
            SRSTransform tr;
            // A linear scan where the first cached entry matching source, target and IsInverse
            // wins.
            foreach (SRSTransform tt in _cache)
            {
                if (tt.Source.EqualParams(sourceCS, CsCompareType.CompareAllParams)
                    && tt.Target.EqualParams(targetCS, CsCompareType.CompareAllParams)
                    && tt.IsInverse == getInverseTransform)
                    return tt;
            }
            // не нашли в кэше
            tr = SearchTransform.ByCoordinateSystems(sourceCS, targetCS);
            if (tr == null)
                return null;
            // The forward transform is cached even when the inverse is requested, so a later
            // forward request hits the cache.
            _cache.Add(tr);
            if (getInverseTransform)
            {
                // Inversion is tried first, and a non-invertible transform falls back to searching
                // from target to source.
                if (tr.IsInversible)
                    tr = tr.Inverse();
                else
                    tr = SearchTransform.ByCoordinateSystems(targetCS, sourceCS);
                if (tr != null)
                    _cache.Add(tr);

            }
            return tr;
        }

        #endregion методы
    }
}
