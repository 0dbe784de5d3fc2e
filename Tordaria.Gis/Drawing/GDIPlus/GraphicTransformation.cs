/*
 * Declares an internal class, GraphicTransformation, with no members.
 */
namespace Tordaria.Gis.Drawing.GDIPlus
{	
	class GraphicTransformation
	{
		
	}
}
