/*
 * Base state for a grid dataset: a list of frames and one bounding box, which subclasses fill in
 * and callers read.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.GridSupport
{

    public abstract class GridDataBase
    {
        protected List<GridFrameBase> _frames;
        protected BoundingBox _bounds;

        protected GridDataBase()
        {
            _frames = new List<GridFrameBase>();
        }

        public abstract bool IsGridWithOverviews { get; }

        /// <summary>
        /// Returns the live list itself, so callers that add or remove frames change this object's
        /// state.
        /// </summary>
        public List<GridFrameBase> Frames
        {
            get { return _frames; }
        }

        public Uri DataLocation { get; protected set; }

        public BoundingBox GetEnvelope()
        {
            return _bounds;
        }
    }
}
