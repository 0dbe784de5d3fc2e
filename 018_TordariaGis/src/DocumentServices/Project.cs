/*
 * Empty project document that OpenProject and SaveProject carry as XAML.
 */
namespace Tordaria.Gis.DocumentServices
{
	public class Project
	{
		public Project()
		{
			
		}
	}
}
