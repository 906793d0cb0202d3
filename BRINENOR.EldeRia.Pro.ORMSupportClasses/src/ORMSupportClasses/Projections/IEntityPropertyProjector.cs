namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a projector of an entity field value to a property of the projection result.
	/// </summary>
	public interface IEntityPropertyProjector : IProjector
	{
		/// <summary>
		/// Gets the field whose value is projected.
		/// </summary>
		IEntityFieldCore ProjectionSource { get; }
	}
}
