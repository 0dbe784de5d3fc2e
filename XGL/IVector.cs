/*
 * Read-only I, J, K vector; arcs treat a negative K as clockwise.
 */
namespace XGL
{
	public interface IVector
	{
		double I{get;}
		double J{get;}
		double K{get;}
	}
}
