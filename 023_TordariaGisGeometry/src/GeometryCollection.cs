/*
 * Keeps geometries in a singly linked list of component nodes, headed by firstItem, with ItemCount
 * tracking its length. Each subclass constructor narrows allowedTypes after the base constructor
 * has set it to the shared typeLimits array, and Add checks every new item against that array
 * before appending it at the tail. Reads by position walk the list from the head, and getEnvelope
 * uses those reads to merge the envelopes of all items into one box.
 */
using System;
using System.Collections;
using Tordaria.Gis.Geometry.Support;
using System.Collections.Generic;

namespace Tordaria.Gis.Geometry
{
  /// <summary>
  /// Summary description for GeometryCollection.
  /// </summary>
  public class GeometryCollection : GeometryBase, IList<GeometryBase>
  {
    /// <summary>
    /// One list node: the stored geometry and the following node, null at the tail.
    /// </summary>
    protected class component
    {
      public GeometryBase geometry;
      public component next;
    }

    protected component firstItem;
    protected static Type[] typeLimits = new Type[] { typeof(Point), typeof(Arc), typeof(LineString), typeof(Path), typeof(Polygon), typeof(Label) };
    protected Type[] allowedTypes;
    protected int ItemCount;

    static GeometryCollection()
    {
    }

    public GeometryCollection()
    {
      // Assigns the static array itself, not a copy; subclass constructors run after this and
      // replace the reference.
      allowedTypes = typeLimits;
      Clear();
    }

    #region IList
    /// <summary>
    /// Provides an enumerator for iterating through the GeometryCollection
    /// </summary>
    /// <returns>enumerator of GeometryBase</returns>
    public IEnumerator<GeometryBase> GetEnumerator()
    {
      // Lazy iterator that follows next links from the head until the null tail.
      component current = firstItem;
      while (current != null)
      {
        yield return current.geometry;
        current = current.next;
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Empties contents of collection
    /// </summary>
    public void Clear()
    {
      // Dropping the head reference detaches every node; allowedTypes is left as it was.
      firstItem = null;
      ItemCount = 0;
    }

    /// <summary>
    /// for future use
    /// </summary>
    /// <param name="oGeom"></param>
    /// <returns></returns>
    public int IndexOf(GeometryBase oGeom)
    {
      int i = 0;
      component theIndex = firstItem;
      while (theIndex != null)
      {
        // GeometryBase does not override Equals, so unless a subclass does, this matches the same
        // instance only.
        if (theIndex.geometry.Equals(oGeom))
        {
          return i;
        }
        theIndex = theIndex.next;
        i++;
      }
      return -1;
    }

    /// <summary>
    /// Compares simple type names only: a type from another namespace with a matching name passes,
    /// while a subclass of an allowed type with a different name fails.
    /// </summary>
    protected bool validateType(Type CurrType)
    {
      bool IsValid;
      foreach (Type aType in allowedTypes)
      {
        if (CurrType.Name == aType.Name)
        {
          IsValid = true;
          return IsValid;
        }
      }
      return false;
    }

    /// <summary>
    /// Adds geometry to end of collection
    /// </summary>
    /// <param name="oGeom">GeometryBase item to add</param>
    /// <exception cref="System.ArgumentException">when item type is invalid</exception>
    public virtual void Add(GeometryBase oGeom)
    {
      // The runtime type is checked, not the declared one; a null oGeom throws at GetType before
      // the list changes.
      if (!validateType(oGeom.GetType()))
      {
        throw (new ArgumentException("cannot Add " + oGeom.GetType().ToString() + " into " + this.GetType().ToString()));
      }
      // ItemCount, not firstItem, decides whether the new node becomes the head.
      if (ItemCount == 0)
      {
        firstItem = new component();
        firstItem.geometry = oGeom;
        firstItem.next = null;
      }
      else
      {
        // Walks to the last node, so each append costs time proportional to the current Count.
        component current = firstItem;
        while (current.next != null)
        {
          current = current.next;
        }
        current.next = new component();
        current.next.geometry = oGeom;
        current.next.next = null;
      }
      ItemCount++;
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

    /// <summary>
    /// tells if given GeometryBase is within this GeometryCollection
    /// </summary>
    /// <param name="oGeom"></param>
    /// <returns>true if found</returns>
    public bool Contains(GeometryBase oGeom)
    {
      component theComponent = firstItem;
      while (theComponent != null)
      {
        if (theComponent.geometry.Equals(oGeom))
        {
          return true;
        }
        theComponent = theComponent.next;
      }
      return false;
    }

    public void CopyTo(GeometryBase[] oGeom, int Index)
    {
    }

    /// <summary>
    /// Number of GeometryBase items contained in GeometryCollection.  
    /// </summary>
    public int Count
    {
      get
      {
        return ItemCount;
      }
    }

    /// <summary>
    /// always returns false. GeometryCollection is not ReadOnly
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// indexer implementation
    /// </summary>
    /// <param name="Index">Index of item. Index start at zero</param>
    /// <returns></returns>
    public GeometryBase this[int Index]
    {
      get
      {
        int i = 0;
        component cmp = firstItem;
        // Post-increment compares the old counter: Index 0 stops at once on the head, Index 2
        // follows two links. Index must lie in 0..Count-1, since nothing else stops the walk.
        while (i++ != Index)
        {
          cmp = cmp.next;
        }
        return cmp.geometry;
      }
      set
      {
      }
    }
    #endregion
    
    /// <summary>
    /// Needs at least one item, since it starts from this[0].
    /// </summary>
    internal override BoundingBox getEnvelope()
    {
      double left, bottom, right, top;
      BoundingBox env = this[0].getEnvelope();
      left = env.Left;
      bottom = env.Bottom;
      right = env.Right;
      top = env.Top;
      // Widens the first item's box by each later one: boxes (0,0,2,2) and (1,-1,3,1) give
      // (0,-1,3,2). Each this[i] walks from the head again.
      for (int i = 1; i < this.Count; i++)
      {
        env = this[i].getEnvelope();
        if (left > env.Left)
          left = env.Left;
        if (bottom > env.Bottom)
          bottom = env.Bottom;
        if (right < env.Right)
          right = env.Right;
        if (top < env.Top)
          top = env.Top;
      }
      _envelope = new BoundingBox(left, bottom, right, top);
      return _envelope;
    }
  }

  /// <summary>
  /// MultiLine, MultiArea and MultiLabel differ from the base only in the types their constructors
  /// allow.
  /// </summary>
  public class MultiLine : GeometryCollection
  {
    static MultiLine()
    {
    }

    public MultiLine()
    {
      allowedTypes = new Type[] { typeof(Arc), typeof(LineString), typeof(Path) };
    }
  }

  public class MultiArea : GeometryCollection
  {
    static MultiArea()
    {
    }

    public MultiArea()
    {
      allowedTypes = new Type[] { typeof(LineRing), typeof(PathRing), typeof(Polygon) };
    }
  }

  public class MultiLabel : GeometryCollection
  {
    static MultiLabel()
    {
    }

    public MultiLabel()
    {
      allowedTypes = new Type[] { typeof(Label) };
    }
  }
}
