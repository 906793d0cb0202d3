// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// An entity referenced from a document, reached over a path of navigators.
	/// </summary>
	public class ReferencedEntity
	{
		/// <summary>
		/// Creates a new reference.
		/// </summary>
		/// <param name="entity">The entity referenced.</param>
		public ReferencedEntity(EntityDefinition entity)
		{
			this.Entity = entity;
			this.Path = new SourceNavigatorPath(null);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the entity referenced.
		/// </summary>
		public EntityDefinition Entity { get; private set; }

		/// <summary>
		/// Gets the path to the entity.
		/// </summary>
		public SourceNavigatorPath Path { get; private set; }
		#endregion
	}
}
