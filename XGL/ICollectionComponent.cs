namespace XGL
{
	/// <summary>
	/// Marks a geometry that can be a member of a collection; it has no members.
	/// </summary>
	public interface ICollectionComponent
	{
	}
}
