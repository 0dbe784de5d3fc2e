/*
 * Turns one regex match of WKT text into a tree of nodes. Each node points into capture
 * collections of the parser's match by a group name and a start and end capture index. A node
 * counts the captures of its nesting level's group that fall between its bounds. If there are
 * none, it becomes a coordinate-list leaf whose group and indexes are switched to the "coordlist"
 * captures. Otherwise it becomes a collection and builds one child for each pair of captures at
 * the next level. Children share the parent's parser, and the root constructor builds the whole
 * tree eagerly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Tordaria.Gis.DataServices.WKT
{
    //
    //            *** RegexGeometry.cs  ***
    // complex enough to warrant some more documentation 
    //
    // -- the tree strucuture --
    //
    // the RegexGeometry class instances, like the Geometry ones 
    // build a tree of values. Leaves are coordList (sequences of n-uples of coordinates)
    // or single coordinates.  Nodes are collections with an indefinite children ("items")

    public class RegexGeometry : IEnumerable < RegexGeometry >
    {
        /// <summary>
        /// Before Initialize, these index the captures of _groupName that bound the node; once a
        /// leaf is prepared, they index "coordlist" captures and both ends are inclusive.
        /// </summary>
        private int _startIndex;
        private int _endIndex;
        private string _groupName;

        public enum NodeType { Undefined = 0, Collection = 2, Coordlist = 3 };
        private NodeType _nodeType;

        /// <summary>
        /// Filled only by prepareCollection; leaf nodes have no children list.
        /// </summary>
        private List<RegexGeometry> _items;  // only if _nodeType is Collection

        private RegexGeometry _parent;

        private RegexGeometryParser _rgp;   // reference to parser


        /// <summary>
        /// Root node: its bounds are captures 0 and 1 of the "geometry" group and the nesting level
        /// starts at 1, so its children are looked up in group "geometry1".
        /// </summary>
        internal RegexGeometry(RegexGeometryParser rgp)
        {
            _rgp = rgp;
            this._groupName = "geometry";

            this._startIndex = 0;   // those indexes are referred to capture collections
            this._endIndex = 1;     // not to group collectively (more precisely, they refer 
            // to the group's ("geometry") capture collection
            this.Initialize(null, 1);


        }

        /// <summary>
        /// Child node: the parent must be non-null because the parser is taken from it, and the
        /// fields are set before Initialize because the capture count reads them.
        /// </summary>
        internal RegexGeometry(
                    RegexGeometry parent,
                    string groupName, 
                    int  currentCollectionLevel,
                    int startIndex, 
                    int endIndex)
        {
            this._groupName = groupName;
            this._startIndex = startIndex;
            this._endIndex = endIndex;
            this._rgp = parent.parser;

            this.Initialize(parent, currentCollectionLevel);
        }

        private void Initialize(RegexGeometry parent, int currentCollectionLevel)
        {
            this._parent = parent;

            // If there are no captures of the next nesting level inside this node, it is a
            // coordinate list; otherwise it is a collection.
            int num = this.getTotalNumOfGeometries(currentCollectionLevel);

            if (num == 0)
            {
                this.prepareCoordList();
            }
            else
            {
                this.prepareCollection(currentCollectionLevel);
            }
        }




        public int startIndex
        {
            get
            {
                return _startIndex;
            }
        }
        public int endIndex
        {
            get
            {
                return _endIndex;
            }
        }
        public string groupName
        {
            get
            {
                return _groupName;
            }
        }
        public NodeType nodeType
        {
            get
            {
                return _nodeType;
            }
        }


        public RegexGeometryParser parser
        {
            get
            {
                return _rgp;
            }
        }

        private void prepareCoordList()
        {
            this._nodeType = NodeType.Coordlist;

            if (this._parent == null)
            {
                // The root reads its bounds straight from the "geometry" captures, the same ones
                // its constructor stored as indexes 0 and 1.
                this._startIndex =
                    this._rgp.getStartByCapture("coordlist", this._rgp.regexMatch.Groups["geometry"].Captures[0]);

                this._endIndex =
                    this._rgp.getEndByCapture("coordlist", this._rgp.regexMatch.Groups["geometry"].Captures[1]);
            }
            else
            {
                this._startIndex =
                    this._rgp.getStartByCapture("coordlist", this._rgp.regexMatch.Groups[this._groupName].Captures[this._startIndex]);

                this._endIndex =
                    this._rgp.getEndByCapture("coordlist", this._rgp.regexMatch.Groups[this._groupName].Captures[this._endIndex]);
            }

            // Renamed last, because both lookups above still needed the old group; consumers such
            // as the WKT CoordinateListConverter then read coordlist captures by these indexes.
            this._groupName = "coordlist";
        }

        private void prepareCollection(int  currentCollectionLevel)
        {
            _nodeType = NodeType.Collection;

            RegexGeometry gmt;
            int startIndex;
            int endIndex;
            if (this._parent == null)
            {
                startIndex =
                    this._rgp.getStartByCapture("geometry" + currentCollectionLevel.ToString(),
                    this._rgp.regexMatch.Groups["geometry"].Captures[0]);
                endIndex =
                    _rgp.getEndByCapture("geometry" + currentCollectionLevel.ToString(),
                    this._rgp.regexMatch.Groups["geometry"].Captures[1]);
            }
            else
            {
                startIndex =
                    _rgp.getStartByCapture(
                            "geometry" + currentCollectionLevel.ToString(),
                            _rgp.regexMatch.Groups[ _groupName ].Captures[ _startIndex ]);
                endIndex =
                    _rgp.getEndByCapture(
                            "geometry" + currentCollectionLevel.ToString(),
                            _rgp.regexMatch.Groups[ _groupName ].Captures[ _endIndex ]);
            }
            _items = new List<RegexGeometry>();
            // Children come from consecutive capture pairs: startIndex 0 and endIndex 4 give
            // children over (0,1) and (2,3), and the loop stops when startIndex reaches 4.
            for (; startIndex < endIndex; startIndex += 2)
            {
                // Each child keeps this level's group name for its bounds and counts its own
                // children one level deeper.
                gmt =
                    new RegexGeometry(
                        this,
                        "geometry" + currentCollectionLevel.ToString(),
                        currentCollectionLevel + 1,
                        startIndex,
                        startIndex + 1);

                _items.Add(gmt);

            }

        }

        #region IEnumerable Members

        /// <summary>
        /// Yields the children in capture order.
        /// </summary>
        public IEnumerator<RegexGeometry> GetEnumerator()
        {
            foreach(var d2 in this._items)
            {
                yield return d2;

            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
        public RegexGeometry this[int index]
        {
            get
            {
                return this._items[index];
            }
        }



        private int getTotalNumOfGeometries(int  currentCollectionLevel)
        {
            int ret ;
            try
            {
                CaptureCollection cc = this._rgp.regexMatch.Groups["geometry" + currentCollectionLevel.ToString()].Captures;
                CaptureCollection bounds = this._rgp.regexMatch.Groups[this._groupName].Captures;
                ret = 0;
                // The comparison is strict, so a capture at the same index as a bound is not
                // counted as inside the node.
                foreach (Capture c in cc)
                    if (c.Index > bounds[this._startIndex].Index && c.Index < bounds[this._endIndex].Index) ret++;
            }
            catch
            {
                // Any exception, for example a bound index past the end of the captures, counts as
                // no nested geometries and so makes the node a coordinate list.
                ret = 0;
            }

            return ret;
        }
    }
}
