using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// Defines Label - a <c>Point</c> that represents the location of text.
	/// </summary>
	public class Label : Point {
		private string _text ;
		private TextAlignmentType _textAlign ;
		private TextEncodingType _encoding ;
		/// <summary>
		/// With the default normal (0,0,1), the text lies in the XY plane until another vector is
		/// assigned.
		/// </summary>
		private NormalVector _normalVector = new NormalVector(0.0,0,1) ;

		static Label() {
		}
		
		/// <summary>
		/// Initializes a new instance of the <c>Label</c> class.
		/// </summary>
		public Label() {}

		/// <summary>
		/// Initializes a new instance of Label given the coordinates and point of text to store.
		/// </summary>
		/// <param name="X">The X coordinate of the point.</param>
		/// <param name="Y">The Y coordinate of the point.</param>
		/// <param name="Z">The Z coordinate of the point.</param>
		/// <param name="mapText">The text to place in the label.</param>
		public Label(double X, double Y, double Z, string mapText) {
			// Always stored as a one-point 3-D list, so Z is kept even for flat maps.
			Origin = new CoordinateList(Dimension.dim3D, new double[] {X, Y, Z}) ;
			Text = mapText ;
		}

		/// <summary>
		/// Initializes a new instance of Label given the coordinates, text, and alignment parameters
		/// </summary>
		/// <param name="X">The X coordinate of the point.</param>
		/// <param name="Y">The Y coordinate of the point.</param>
		/// <param name="Z">The Z coordinate of the point.</param>
		/// <param name="mapText">The text to place in the label.</param>
		/// <param name="txtAlignment">Text alignment with respect to the coordinate point.</param>
		public Label(double X, double Y, double Z, string mapText, TextAlignmentType txtAlignment) {
			Origin = new CoordinateList(Dimension.dim3D, new double[] {X, Y, Z}) ;
			Text = mapText ;
			// Set after the text. Without this argument, alignment stays at its default of
			// CenterCenter (0).
			TextAlignment = txtAlignment ;
		}
		
		/// <summary>
		/// Text contained in the label.
		/// </summary>
		public string Text {
			get { return _text ;}
			set { _text = value ;}
		}

		/// <summary>
		/// Location of the label text relative to the coordinate.
		/// </summary>
		public TextAlignmentType TextAlignment {
			get { return _textAlign ;}
			set { _textAlign = value ;}
		}

		/// <summary>
		/// Character encoding type
		/// </summary>
		public TextEncodingType TextEncoding {
			get { return _encoding ;}
			set { _encoding = value ;}
		}

		/// <summary>
		/// The perpendicular vector that defines the plane in space on which
		/// the label's text lies.
		/// </summary>
		public NormalVector NormalVector {
			get { return _normalVector ;}
			set { _normalVector = value ;}
		}

		/// <summary>
		/// Values to determine text alignment.
		/// </summary>
		public enum TextAlignmentType {
			/// <summary>
			/// The low two bits choose horizontal placement (0 center, 1 left, 2 right). Bits 2 and
			/// 3 choose vertical placement (0 center, 4 top, 8 bottom). For example, TopRight = 4 |
			/// 2 = 6 and BottomLeft = 8 | 1 = 9.
			/// </summary>
			CenterCenter = 0x0, CenterLeft = 0x1, CenterRight = 0x2,
			TopCenter    = 0x4, TopLeft    = 0x5, TopRight    = 0x6,
			BottomCenter = 0x8, BottomLeft = 0x9, BottomRight = 0xA
		}
		
		/// <summary>
		/// Values to determine character encoding.
		/// </summary>
		/// <remarks>
		/// WindowAnsi is an 8-bit character coding scheme,  Unicode is a 16-bit character coding scheme.
		/// </remarks>
		public enum TextEncodingType {
			/// <summary>
			/// RichText is 0, so a new Label reports RichText until TextEncoding is set.
			/// </summary>
			RichText = 0x0, WindowAnsi = 0x1, Unicode = 0x2
		}
		
	}
}
