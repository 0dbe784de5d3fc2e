namespace XGL
{
	/// <summary>
	/// Marks a geometry that can be a segment of a path; it has no members.
	/// </summary>
	public interface ILinearComponent
	{
	}
}
