namespace Tordaria.Gis.RenderingServices.PlanarBase {
   using System;
   using Tordaria.Gis.Geometry.Support;
   using Tordaria.Gis.ReferenceSystemServices;
   using AxisOrientationType = Tordaria.Gis.ReferenceSystemServices.Axis.OrientationType;

   /// <summary>
   /// Base class for all maps (which are kind of legends) to serve
   /// as a graphical canvas for a rendered data
   /// </summary>
   public abstract class MapBase {
      protected MapLegend _legend;
      protected bool _useSpatialFilter;
      protected double _metersPerDisplayPaperUnit;
      protected double _metersPerSrsStorageUnit;
      protected string _mapName;
      protected MapPaperUnit _paperOrDisplayUnit;
      /// <summary>
      /// Default resolution is 120 ppi. DisplayPaperUnits resets it to 96 only when the previous
      /// unit was pixels.
      /// </summary>
      protected int _pixelPerInch = 120;
      protected SRSTransformCache _srsTransformCache;
      /// <summary>
      /// 2d map cs - the final coordinate system for 
      /// display
      /// </summary>
      protected ProjectedCoordinateSystem _mapCRS;
      /// <summary>
      /// extent of the map
      /// </summary>
      protected BoundingBox _extent;
      protected RenderTransformMatrix _transMatrix;

      private float _width;   //width in map (paper) units
      private float _height;  //height in map (paper) units
      private double _nominalScale;
      /// <summary>
      /// AxisList describing of map presentation surface - i.e. for map to display axes order
      /// is E->N
      /// </summary>
      protected AxisList _OutputRenredingAxes;
      /// <summary>
      /// if true, then map is rotated on display such way that display axes correspond
      /// to map cs axes
      /// </summary>
      protected bool _keepNorthUp = true;
      /// <summary>
      /// when scale is 0, then map don't check that scale change requieres
      /// to change extent, otherwise change map scale rescale extent.
      /// This is for map is between user app and data, because
      /// both have different user def scale thus need to adapt each other 
      /// if need retain same scale.
      /// </summary>
      protected double _scale = 0.0;

      /// <summary>
      /// delegate render matrix propety
      /// </summary>
      protected abstract RenderTransformMatrix mapRenderTransform {
         get;
      }

       /// <summary>
       /// Basic - creates an empty map 
       /// </summary>
        protected MapBase() {
           // The cache keeps a back-reference to this map, so it reads whatever CRS is current
           // when asked.
           _srsTransformCache = new SRSTransformCache(this);            
        }
      /// <summary>
      /// Creates a map with a specific size and projection
      /// </summary>
      /// <param name="width">width of the map in map paper unit</param>
      /// <param name="height">height of the map in map paper unit</param>
      /// <param name="mapCrs">the final 2D map crs (ex. UTM3)</param>
      /// <param name="nominalMapScale">The specified map scale</param>
      /// <param name="paperOrDisplayUnit">tak zvaná model units, tj. default měřítkové jednotky</param>
      protected MapBase(float width, float height, ProjectedCoordinateSystem mapCrs,
          double nominalMapScale, MapPaperUnit paperOrDisplayUnit): this() {
            // Each setter calls adjustMap, which returns early until extent, matrix and axes are
            // all set, so the order of these assignments does not break construction.
            Width = width;
            Height = height;
           ProjectedCoordinateSystem = mapCrs;
           NominalScale = nominalMapScale;
           
           DisplayPaperUnits = paperOrDisplayUnit;
          }
      /// <summary>
      /// Creates a map with a specific size and projection
      /// </summary>
      /// <param name="width">width of the map in map paper unit</param>
      /// <param name="height">height of the map in map paper unit</param>
      /// <param name="mapCrs">the final 2D map crs (ex. UTM3)</param>
      /// <param name="nominalMapScale">The specified map scale</param>
      /// <param name="paperOrDisplayUnit">tak zvaná model units, tj. default měřítkové jednotky</param>
      protected MapBase(float width, float height, ProjectedCoordinateSystem mapCrs,
          double nominalMapScale, MapPaperUnit paperOrDisplayUnit,
          BoundingBox bounds):this(width, height, mapCrs, nominalMapScale, paperOrDisplayUnit){
          // The bounds are validated and assigned to the extent.
          if (bounds == null)
              throw new ArgumentException("bounds null"); 
          ProjectionExtent = bounds;
            }
      /// <summary>
      /// Creates a map with a specific size and projection
      /// </summary>
      /// <param name="width">width of the map in map paper unit</param>
      /// <param name="height">height of the map in map paper unit</param>
      /// <param name="mapCrs">the final 2D map crs (ex. UTM3)</param>
      /// <param name="nominalMapScale">The specified map scale</param>
      /// <param name="paperOrDisplayUnit">tak zvaná model units, tj. default měřítkové jednotky</param>
      /// <param name="mapTitle">nazev mapy</param>
      protected MapBase(float width, float height, ProjectedCoordinateSystem mapCrs,
           double nominalMapScale, MapPaperUnit paperOrDisplayUnit, string mapTitle)
            : this(width, height, mapCrs, nominalMapScale, paperOrDisplayUnit) {
               // Falls back to a unit box so the extent is never null after this constructor.
               if (_mapCRS.DefaultEnvelope != null)
                      ProjectionExtent = _mapCRS.DefaultEnvelope;
                  else ProjectionExtent = new BoundingBox(0D, 0D, 1D, 1D);
          }

      /// <summary>
      /// Title of the map
      /// </summary>
      public string Name {
         get {
            return _mapName;
         }
         set {
            _mapName = value;
         }
      }

      /// <summary>
      /// Units of map paper - screen, paper. Specifies size and resolution of the paper
      /// on which will be map drawned.
      /// </summary>
      public MapPaperUnit DisplayPaperUnits {
         get {
            return _paperOrDisplayUnit; 
         }
         set {
             if (_paperOrDisplayUnit == MapPaperUnits.px) {
                 _pixelPerInch = 96;
             }
             if (value == MapPaperUnits.px) {
                 // A pixel is taken as one inch divided by the current Resolution.
                 _metersPerDisplayPaperUnit = MapPaperUnits.inch.MetersPerUnit / _pixelPerInch;
             }
             else _metersPerDisplayPaperUnit = value.MetersPerUnit;

             _paperOrDisplayUnit = value;
             adjustMap();
         }
      }
      /// <summary>
      /// screen resolution in pixels per inch - valid only if paper unit is set to screen unit
      /// </summary>
      public int Resolution {
         get {
            return _pixelPerInch;
         }
         set {
            // Both ends are excluded, so the accepted range is 61 to 4999.
            if(value <= 60 || value >= 5000)
               throw new ArgumentException("invalid pixel Per Inch value, must be 60 - 5000");
            _pixelPerInch = value;
            if (_paperOrDisplayUnit == MapPaperUnits.px) {
               _metersPerDisplayPaperUnit = MapPaperUnits.inch.MetersPerUnit / _pixelPerInch;
               adjustMap();
            }
         }
      }

      /// <summary>
      /// if is set, map will use extent as valid filter to rendered data,
      /// otherwise map will ignore extent and renders all data.
      /// </summary>
      public bool ApplyMapRangeAsSpatialFilter {
         get {
            return _useSpatialFilter;
         }
         set {
            _useSpatialFilter = value;
         }

      }

      /// <summary>
      /// legend of the map
      /// </summary>
      protected virtual MapLegend mapLegend {
         get {
            return this.Legend;
         }
         set {
            Legend = value;
         }
      }

            /// <summary>
      /// The rendering tree for this instance of the map.  Eaach child node of the created
      /// ILegend (MapLegend) instance (and its derivates) is rendered in the sequence from root (singular in this concept)
      /// to leaves (depth-first order)
      /// </summary>
      public MapLegend Legend {
         get {
            return _legend;
         }
         set {
            if (value == null)
               throw new ArgumentException("invalid null legend");
            _legend = value;
         }
      }

      /// <summary>
      /// coordinate transform store
      /// </summary>
      public virtual SRSTransformCache SRSTransformCache {
         get {
            return _srsTransformCache;
         }
      }
      
      /// <summary>
      /// Coordinate system specified for map.
      /// </summary>
      public ProjectedCoordinateSystem ProjectedCoordinateSystem {
         get {
            return _mapCRS;
         }
         set {
            if (value == null)
               throw new ArgumentException("BaseMap.ProjectedCoordinateSystem.set value null");

           Axis X;
           Axis Y;

            X = getAxis(value.Axes, "X");
            Y = getAxis(value.Axes, "Y");
            if (X == null || Y == null)
                throw new ArgumentException("invalid projected coordinate system, at least 2 axes named X and Y must be defined");
            // KeepNorthUp is cleared when no axis points north or south. It is never set back to
            // true here.
            if (!hasNorth(value))
                _keepNorthUp = false;

            _mapCRS = value;

           // For angular units one unit is converted to metres as sin(radians per unit) times the
           // semi-major axis in metres. For one degree on a 6378137 m axis that gives about
           // 111,311 m.
           if (_mapCRS.Unit is AngularUnit) {
               _metersPerSrsStorageUnit = Math.Sin(
                   ((AngularUnit)_mapCRS.Unit).RadiansPerUnit) *
                   (_mapCRS.GeographicCoordinateSystem.Datum.Ellipsoid.SemiMajorAxis *
                   _mapCRS.GeographicCoordinateSystem.Datum.Ellipsoid.AxisUnit.MetersPerUnit); 
           }
           else _metersPerSrsStorageUnit = ((DistanceUnit)_mapCRS.Unit).MetersPerUnit;
            adjustMap();
         }
      }

      /// <summary>
      /// Geographicly defined rectangle specifying extent
      /// </summary>
      public BoundingBox ProjectionExtent {
         get {
            return _extent;
         }
         set {
            if (value == null)
                throw new ArgumentException("invalid null reference extent", "extent");
            _extent = value;
            adjustMap();
         }
      }

      /// <summary>
      /// surface width in map paper units, such width should
      /// be displayed on output
      /// </summary>
        public virtual float Width {
            get {
                return _width;
            }
            set {
                if (value <= 0)
                    throw new ArgumentException("invalid map width specified");
                // The content is refreshed after adjustMap so that rendering uses the new matrix.
                _width = value;
                adjustMap();
                refreshMapContent();
            }
        }

      /// <summary>
      /// surface height in map paper units, such height should
      /// be displayed on output
      /// </summary>
      public virtual float Height {
         get {
            return _height;
         }
         set {
            if (value <= 0)
               throw new ArgumentException("invalid map width specified");
            _height = value;

            adjustMap();
            refreshMapContent();
         }
      }

      public double NominalScale {
         get {
            return _nominalScale;
         }
         set {
            if (value < 1D)
               throw new ArgumentException("invalid scale: " + value.ToString());
            _nominalScale = value;
            refreshMapContent();
         }
      }

      protected void refreshMapContent() {
         if (Legend == null)
            return;
         // Nodes are rendered from the last display-order entry to the first.
         for (int i = Legend.DisplayOrder.Count - 1; i >= 0; i--) {
            Legend.DisplayOrder[i].RenderData();
         }
      }
      /// <summary>
      /// when true, then map maintains orientation north = top, in some cases
      /// this will not allow map to fit its extent within its boudnaries
      /// </summary>
      public bool KeepNorthUp {
         get {
            return _keepNorthUp;
         }
         set {
            _keepNorthUp = value;
         }
      }
      //on first acces computes map scale to current map extent and scale
      /// <summary>
      /// Gets or sets a scale denominator of the map, i.e. setting 10000 will result to map scale 1:10000 and so on
      /// setting scale to zero or negative values will raise error. setting scale will cause recomputation of the surface
      /// extent thus all data will be rescaled to achieve new scale.
      /// </summary>
      public double Scale {
         // Derives the ratio lazily from paper width over extent width in metres and then caches
         // it. For a paper width of 0.2 m and an extent of 2000 m the ratio is 1/10000, and the
         // getter returns 10000.
         get {
            if(_scale == 0){
            try {
               _scale = (this.Width * _metersPerDisplayPaperUnit /
                           (ProjectionExtent.Width* _metersPerSrsStorageUnit));
            }
                catch {
                  // Floating-point division by zero does not throw, so this catch only covers a
                  // null extent. A zero ratio then makes the getter return infinity.
                  _scale = 0;
                }
            }
            return 1 / _scale;
         }
         set {
            // The check reads the current Scale, not the new value, so a negative new value is
            // accepted.
            if (Scale <= 0)
               throw new ArgumentException("invalid scale " + value.ToString());
            _scale = 1D / value;
            adjustMap();
         }
      }
      /// <summary>
      /// specifying Axes parameters. These are axes as seen on your screen. Rectangular area that is seen by user on the screen
      /// has its top - left corner in upper - left corner and the right - bottom corner in the right bottom corner (according to
      /// the conventions, it means the map extent is defined as (left, bottom, right, top) (X coord values grows from left to right,
      /// y coord values from bottom to up. Default axes orientation for standard case is East -> West for X axes and South -> North Y axes
      /// </summary>
      public AxisList OutputRenredingAxes {
         get {
            return _OutputRenredingAxes;
         }
         set {
            Axis orientationX = getAxis(value, "X");
            Axis orientationY = getAxis(value, "Y");
            if (orientationX == null || orientationY == null)
               throw new ArgumentException("must be 2 axes named by X and Y");
            if (orientationX.Orientation == orientationY.Orientation)
               throw new ArgumentException("invalid axes orientation");
            _OutputRenredingAxes = value;
            adjustMap();
         }

      }

      /// <summary>
      /// core of the base class, responsible for tuning map size, paper unit etc.
      /// into matrix for trasformation of map data coordinates and veaf onto display.
      /// </summary>
      protected virtual void adjustMap() {
         double actualExtentWidthMapUnits;
         double actualExtentHeightMapUnits;
         double reqScale;
         double scaleX;
         double scaleY;
         double deltaWidth;
         double deltaHeight;
         double oldWidth;
         double oldHeight;

         // Does nothing until every input is present, so properties can be set in any order during
         // construction.
         if (_extent == null || _width <= 0 || _height <= 0 || ProjectedCoordinateSystem == null || DisplayPaperUnits == null
             || _transMatrix == null || _OutputRenredingAxes == null)
            return;

         //adjust maps data in such way that at least one 
         //extent dimension fits precisely the maps one
         //second dimension does not accordingly
         actualExtentWidthMapUnits = ProjectionExtent.Width;
         actualExtentHeightMapUnits = ProjectionExtent.Height;
         // reqScale is the ratio that fits the current extent height to the paper height.
         reqScale = Math.Abs((Height * _metersPerDisplayPaperUnit/ 
            (actualExtentHeightMapUnits * _metersPerSrsStorageUnit)));

         scaleX = Math.Abs(actualExtentWidthMapUnits / this.Width);

         scaleY = Math.Abs(actualExtentHeightMapUnits / this.Height);

         if (scaleX == 0 || scaleY == 0)
            throw new System.ApplicationException("invalid map size or extent");
         oldWidth = actualExtentWidthMapUnits;
         oldHeight = actualExtentHeightMapUnits;
               // A fixed scale resizes the extent from the paper size. For a paper width of 0.2 m
               // at a ratio of 1/5000 in metre units, the width becomes 1000 map units.
               if (_scale != reqScale && _scale > 0.0D) {
                  actualExtentWidthMapUnits = this.Width * _metersPerDisplayPaperUnit / _scale
                                              / _metersPerSrsStorageUnit;
                  actualExtentHeightMapUnits = this.Height * _metersPerDisplayPaperUnit / _scale 
                                              / _metersPerSrsStorageUnit;


               }
               else {
                  // Otherwise width fits exactly and height follows the same units-per-paper
                  // factor, so the aspect ratio matches the paper.
                  actualExtentWidthMapUnits = this.Width * scaleX;
                  actualExtentHeightMapUnits = this.Height * scaleX;
               }
                deltaWidth = actualExtentWidthMapUnits - oldWidth;
                deltaHeight = actualExtentHeightMapUnits - oldHeight;
                // The extent grows or shrinks equally on both sides, so its centre stays fixed.
                ProjectionExtent.Left -= deltaWidth / 2.0;
                ProjectionExtent.Bottom -= deltaHeight / 2.0;

                ProjectionExtent.Right += deltaWidth / 2.0;
                ProjectionExtent.Top += deltaHeight / 2.0; 
         recomputeRenderMatrix();
      }

      /// <summary>
      /// Gets an axis of specified name from AxesList
      /// </summary>
      /// <param name="AxList">instance of AxisList containing all axes we looking in</param>
      /// <param name="name">name of axis (i.e. X, Y, axz etc.)</param>
      /// <returns></returns>
      protected Axis getAxis(AxisList AxList, string name) {
         // Names match case-insensitively. An axis with the right name but a non-compass
         // orientation throws instead of being skipped.
         foreach (Axis ax in AxList) {
            if (ax.Name.ToLower() == name.ToLower()) {
               if ((ax.Orientation == AxisOrientationType.East ||
                  ax.Orientation == AxisOrientationType.West ||
                  ax.Orientation == AxisOrientationType.North ||
                  ax.Orientation == AxisOrientationType.South))
                  return ax;
               else throw new ArgumentException("invalid axes orientation, must be east, west, north, south");
            }

         }
         return null;
      }
      /// <summary>
      /// test if a cs has a nort-headed axe (if not, there is no reason to use
      /// keep north up option)
      /// </summary>
      /// <param name="mapCS">projected cs to be probed for axes coherence</param>
      /// <returns>true if contains an axe with orientation north or south</returns>
      protected bool hasNorth(ProjectedCoordinateSystem mapCS) {
         foreach (Axis item in mapCS.Axes) {
            if ((item.Orientation == AxisOrientationType.North || item.Orientation == AxisOrientationType.South))
               return true;
         }
         return false;
      }
      /// <summary>
      /// computes matrix that transforms map world coordinates to display coordinates, should be
      /// called after any change of any property of this instance of map
      /// </summary>
      protected void recomputeRenderMatrix() {
         double scaleFactor;

         Axis axCrsOrientationX, axCrsOrientationY;
         Axis axRendOrientationX, axRendOrientationY;
         double originX, originY;
         double axOrderFactorX, axOrderFactorY;
         bool flipAxes = false;

         // Only pixel paper units reach the matrix. Any other unit throws from every setter that
         // ends in adjustMap.
         if (DisplayPaperUnits != MapPaperUnits.px)
            throw new ArgumentException("sorry, not implemented now, only pixels are supported");

         double totalWidth = Width;
         // One factor serves both axes, taken from widths. adjustMap has already made the extent
         // match the paper's aspect ratio, so heights fit as well.
         scaleFactor = totalWidth / ProjectionExtent.Width;

         if (!KeepNorthUp) {
            _transMatrix.Translate(ProjectionExtent.Left, ProjectionExtent.Bottom);
            _transMatrix.Scale(scaleFactor, scaleFactor);
            
         }
         else {
            axCrsOrientationX = getAxis(_mapCRS.Axes, "X");
            axCrsOrientationY = getAxis(_mapCRS.Axes, "Y");


            axRendOrientationX = getAxis(_OutputRenredingAxes, "X");
            axRendOrientationY = getAxis(_OutputRenredingAxes, "Y");

            originX = 0;
            originY = 0;
            axOrderFactorX = 0;
            axOrderFactorY = 0;
            flipAxes = false;
            if ((axRendOrientationX.Orientation == AxisOrientationType.East && axCrsOrientationX.Orientation == AxisOrientationType.East) ||
                   (axRendOrientationX.Orientation == AxisOrientationType.West && axCrsOrientationX.Orientation == AxisOrientationType.West)) {

               // When the directions agree, the origin is the minimum edge with a positive factor.
               // When they are opposed, the origin is the maximum edge with a factor of -1, which
               // mirrors the axis.
               originX = ProjectionExtent.Left;
               axOrderFactorX = 1;
            }
            else if ((axRendOrientationX.Orientation == AxisOrientationType.East && axCrsOrientationX.Orientation == AxisOrientationType.West) ||
               (axRendOrientationX.Orientation == AxisOrientationType.West && axCrsOrientationX.Orientation == AxisOrientationType.East)) {

               originX = ProjectionExtent.Right;
               axOrderFactorX = -1;
            }

            
            if ((axRendOrientationY.Orientation == AxisOrientationType.South && axCrsOrientationY.Orientation == AxisOrientationType.South) ||
                  (axRendOrientationY.Orientation == AxisOrientationType.North && axCrsOrientationY.Orientation == AxisOrientationType.North)) {
               originY = ProjectionExtent.Bottom;
               axOrderFactorY = 1;
            }
            else if ((axRendOrientationY.Orientation == AxisOrientationType.North && axCrsOrientationY.Orientation == AxisOrientationType.South) ||
                  (axRendOrientationY.Orientation == AxisOrientationType.South && axCrsOrientationY.Orientation == AxisOrientationType.North)) {
               originY = ProjectionExtent.Top;
               axOrderFactorY = -1;
            }



            // A zero factor means an X axis pointing north or south, or a Y axis pointing east or
            // west; that would need the X and Y axes swapped.
            if (axOrderFactorX == 0 || axOrderFactorY == 0)
               throw new NotImplementedException("sorry, MapBase currently doesnt supportdisplay transform that requires axis flip (x<->y)");


                _transMatrix.Translate(originX, originY);
                _transMatrix.Scale(axOrderFactorX * scaleFactor, axOrderFactorY * scaleFactor);
                _transMatrix.FlipAxes = flipAxes;

            }
      }
   }
}
