using System;
using System.Collections.Generic;

using Tordaria.Gis.ReferenceSystems;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public class SearchTrasform
    {
        // global variables used in the Search method
        private CoordinateSystem _sourceCS;
        private CoordinateSystem _targetCS;
        private CSTPNode root;
        private List<SRSTransform> _transforms;
        private List<CSTPNode> _successes;

        public SearchTrasform(List<SRSTransform> transforms)
        {
            _transforms = transforms;
        }

        // method returns the CRS transforms to transform between given CRSs
        public List<SRSTransform> Search(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            // handles the case when CRSs are the same
            if (sourceCS.EqualParams(targetCS, true))
            {
                List<SRSTransform> result = new List<SRSTransform>();
                if (sourceCS.EqualParams(targetCS, false))
                    result.Add(new EmptyTransform(sourceCS, targetCS));
                else
                    result.Add(new StorageUnitsTransform(sourceCS, targetCS));

                return result;
            }

            _successes = new List<CSTPNode>();

            // Source and target are swapped on purpose. The tree grows backwards from the
            // requested target, following transforms whose Target matches. Walking up from a
            // success leaf towards the root then lists the steps in source-to-target order.
            _sourceCS = targetCS;
            _targetCS = sourceCS;

            // create root node for CRS Transformation Path (CSTP - this is a tree)
            root = new CSTPNode(null, null);

            // start the search CRS transforms that don't have source CRS == target CRS ...
            searchTransforms(root, null);


            // if there are no paths out of the source CRS
            if (_successes.Count == 0)
                return null;

            // The success picked as the path is the first one after sorting, so the sort order of
            // CSTPNode decides which path is used.
            CSTPNode[] successes = _successes.ToArray();
            Array.Sort(successes);

            List<SRSTransform> list = new List<SRSTransform>();

            CSTPNode current = successes[0];
            list.Add(current.transform);

            while (current.Parent != root)
            {
                list.Add(current.Parent.transform);
                current = current.Parent;
            }

            // Path ends are matched only loosely during the search. Unit conversions are added at
            // either end when storage units differ.
            if (!list[0].Source.EqualParams(sourceCS, false))
                list.Insert(0, new StorageUnitsTransform(sourceCS, list[0].Source));

            if (!list[list.Count - 1].Target.EqualParams(targetCS, false))
                list.Add(new StorageUnitsTransform(list[list.Count - 1].Target, targetCS));

            return list;
        }

        // The recursive part of the search
        private void searchTransforms(CSTPNode current, CoordinateSystem currentCS)
        {
            if (currentCS != null)
            {
                // The branch stops when it gets back to the system the search started from. This
                // check uses EqualParams, not reference equality.
                if (currentCS.EqualParams(_sourceCS, true))
                    return;
            }
            else
                currentCS = _sourceCS;

            // search for next steps in the search path...
            foreach (SRSTransform transform in _transforms)
            {
                if (transform.Target.EqualParams(currentCS, true))
                {
                    CSTPNode node = new CSTPNode(current, transform);
                    current.childs.Add(node);

                    // A node that reaches the requested source is recorded, but it is still
                    // expanded by the loop below.
                    if (transform.Source.EqualParams(_targetCS, true))
                        _successes.Add(node);
                }
            }

            // .. continue until there are no more ends
            foreach (CSTPNode child in current.childs)
            {
                searchTransforms(child, child.transform.Source);
            }
        }
    }
}
