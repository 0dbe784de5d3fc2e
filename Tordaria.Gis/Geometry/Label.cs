/*
 * A Point that also carries map text, an alignment, an encoding and a normal vector; the
 * positioning constructors store the anchor in the inherited Origin as a one-coordinate 3D list.
 */
namespace Tordaria.Gis.Geometry
{
    public class Label : Point
    {
        /// <summary>
        /// Each value is a vertical part (0 center, 4 top, 8 bottom) plus a horizontal part (0
        /// center, 1 left, 2 right), so TopLeft is 4 + 1 = 5; the values 3, 7 and 11 have no name.
        /// </summary>
        public enum TextAlignmentType
        {
            CenterCenter = 0,
            CenterLeft = 1,
            CenterRight = 2,
            TopCenter = 4,
            TopLeft = 5,
            TopRight = 6,
            BottomCenter = 8,
            BottomLeft = 9,
            BottomRight = 10
        }
        public enum TextEncodingType
        {
            RichText=0,
            WindowAnsi=1,
            Unicode=2
        }

        private string _text;
        /// <summary>
        /// Starts as (0, 0, 1), so every label built here has that normal until NormalVector is
        /// assigned.
        /// </summary>
        private Support.NormalVector _normalVector = new Support.NormalVector(0, 0, 1);
        private TextAlignmentType _textAlign;
        private TextEncodingType _encoding;


        #region constructors
        /// <summary>
        /// Leaves Origin unset and Text null, and TextAlignment and TextEncoding at CenterCenter
        /// and RichText, the zero value of each enum.
        /// </summary>
        public Label()
        {
        }

        public Label(double X, double Y, double Z, string mapText)
        {
           Support.CoordinateList Origin;
           Origin = new Support.CoordinateList(Support.Dimension.dim3D, X, Y, Z);
           base.Origin = Origin;
           Text = mapText;
        }
        public Label(double X, double Y, double Z, string mapText, TextAlignmentType txtAlignment)
        {            
           Support.CoordinateList Origin;            
           Origin = new Support.CoordinateList(Support.Dimension.dim3D, X, Y, Z);
           base.Origin = Origin;
           Text = mapText;
           TextAlignment = txtAlignment;
        }
        #endregion

        #region properties
        public string Text
        {
            get { return _text; }
            set { _text = value;}
        }

        public TextAlignmentType TextAlignment
        {
            get { return _textAlign; }
            set { _textAlign = value; }
        }
        public TextEncodingType TextEncoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }
        public Support.NormalVector NormalVector 
        {
            get { return _normalVector; }
            set { _normalVector = value; }
        }
        #endregion
    }
}
