/*
 * Abstract GDI+ base for grid maps that keeps the target graphics surface and presents the
 * inherited render style as the narrower Style type.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


using Tordaria.Gis.RenderingServices.PlanarBase;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.Drawing.GDIPlus
{
	/// <summary> 
	/// Base renderer that draws grid maps onto a GDI+ graphics surface.
	/// </summary>
	public abstract class GridRenderer : Renderer
	{
		
		protected System.Drawing.Graphics _outGraphic;

		public 
		GridRenderer ( MemGridMap map,  System.Drawing.Graphics g, RenderingServices.PlanarBase.DisplayTransformMatrix m, RenderStyle s) : 
																												base( map, m, s)
		{
			_outGraphic = g;
		}	

	#region Properties

		/// <summary>
		/// The override routes the generic style through the typed Style property, so there is one
		/// stored value.
		/// </summary>
		protected override RenderStyle renderStyle 
		{
			get { return Style; }
			set  { Style = (Style) value; }
		}

		/// <summary>
		/// Hides the base property but keeps its storage.
		/// </summary>
		public new Style Style
		{
			get { return (Style) base.Style; }
			set { base.Style = value; }
		}
	#endregion


	}
}
