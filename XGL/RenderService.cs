/*
 * An empty public class with only a parameterless constructor.
 */
namespace XGL
{
	public class RenderService
	{
		public RenderService()
		{
		}
	}
}
