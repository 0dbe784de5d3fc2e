using System;
using System.Collections.Generic;
using System.Collections;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// A singly linked list, so indexing and Add both walk from the head, which is O(n).
    /// </summary>
    public class GeometryCollection : GeometryBase, IList<GeometryBase>
    {
        protected class component
        {
            public GeometryBase geometry;
            public component next;

            public component() { }
        }

        protected component firstItem;
        protected int ItemCount;
        protected Type[] typeLimits;

        public GeometryCollection()
        {
            // Type checks compare short names only, so types with the same name from other
            // namespaces pass too.
            typeLimits = new Type[] { typeof(Point), typeof(Arc), typeof(LineString), typeof(Path), typeof(Polygon), typeof(Label) };
            Clear();
        }

        public IEnumerator<GeometryBase> GetEnumerator()
        {
            component curr = firstItem;
            while (curr != null)
            {
                yield return curr.geometry;
                curr = curr.next;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Clear()
        {
            firstItem = null;
            ItemCount = 0;
            _isEmpty = true;
        }

        public int IndexOf(GeometryBase oGeom)
        {
            // The index returned here is 0-based, matching the indexer.
            int index = 0;
            component currComponent = firstItem;
            while (currComponent != null)
            {
                if (currComponent.geometry.Equals(oGeom))
                    return index;
                currComponent = currComponent.next;
                index += 1;
            }

            return -1;
        }

        protected bool validateType(Type CurrType)
        {
            foreach (Type typeLimit in typeLimits)
            {
                if (CurrType.Name == typeLimit.Name)
                    return true;
            }
            return false;
        }

        public virtual void Add(GeometryBase oGeom)
        {
            if (!validateType(oGeom.GetType()))
                throw new ArgumentException("cannot Add " + oGeom.GetType().ToString() + " into " + this.GetType().ToString());

            // if collection has no item, simply add component and return
            if (ItemCount == 0)
            {
                firstItem = new component();
                firstItem.geometry = oGeom;
                firstItem.next = null;
            }
            else
            {
                //search for last element
                component currComponent = firstItem;
                while (currComponent.next != null)
                {
                    currComponent = currComponent.next;
                }
                //then add item there
                currComponent.next = new component();
                currComponent.next.geometry = oGeom;
                currComponent.next.next = null;
            }
            ItemCount += 1;
            _isEmpty = false;
        }

        public void Insert(int Index, GeometryBase oGeom)
        {

        }
        public bool Remove(GeometryBase oGeom)
        {
            return false;
        }
        public void RemoveAt(int Index)
        {
        }
        public bool Contains(GeometryBase oGeom)
        {
            //begin with linkedList first element
            component CurrComponent = firstItem;

            //iterate until found item
            while (CurrComponent != null)
            {
                if (CurrComponent.geometry.Equals(oGeom))
                    return true;

                CurrComponent = CurrComponent.next;
            }

            return false;
        }
        public void CopyTo(GeometryBase[] oGeom, int Index)
        {
        }
        public int Count
        {
            get { return ItemCount; }
        }
        public bool IsReadOnly
        {
            get { return false; }
        }

        public GeometryBase this[int Index]
        {
            get
            {
                int i = 0;
                component curr = firstItem;
                // A negative or too-large Index walks past the end and throws
                // NullReferenceException.
                while (i++ != Index)
                {
                    curr = curr.next;
                }
                return curr.geometry;
            }
            set
            { }
        }

        internal override BoundingBox getEnvelope()
        {
            double xlo, ylo, xhi, yhi;
            // An empty collection has the empty box, both corners at [0,0].
            if (ItemCount == 0)
                return _envelope = new BoundingBox();
            BoundingBox box = this[0].getEnvelope();

            xlo = box.Left;
            ylo = box.Bottom;
            xhi = box.Right;
            yhi = box.Top;

            for (int i = 1; i < this.Count; i++)
            {
                box = this[i].getEnvelope();

                if (xlo > box.Left) xlo = box.Left;
                if (ylo > box.Bottom) ylo = box.Bottom;
                if (xhi < box.Right) xhi = box.Right;
                if (yhi < box.Top) yhi = box.Top;
            }
            _envelope = new BoundingBox(xlo, ylo, xhi, yhi);
            return _envelope;
        }
 
    }

    /// <summary>
    /// Pieces must join end to start, and no single piece may be closed on itself.
    /// </summary>
    public class PathRing : GeometryCollection
    {
        public override void Add(GeometryBase oGeom)
        {
            // A non-Curve item throws InvalidCastException before any check runs.
            Curve curve = (Curve)oGeom;
            if (curve.coordList.startPoint.Equals(curve.coordList.endPoint, curve.coordList.dimension))
                throw new ArgumentException("can't add geometry which startPoint = endPoint (enclosed)");

            if (this.Count == 0)
            {
                base.Add(oGeom);
            }
            else
            {
                curve = (Curve)(this[this.Count - 1]);
                if (!curve.coordList.endPoint.Equals(((Curve)oGeom).coordList.startPoint, curve.coordList.dimension))
                    throw new ArgumentException("can't add geometry which startPoint don't match polylineGeometry last component.endPoint");

                base.Add(oGeom);
            }
        }

    }
}
