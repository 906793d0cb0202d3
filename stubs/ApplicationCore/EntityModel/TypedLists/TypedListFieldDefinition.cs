// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A field of a typed list: a field of one of its entity aliases, under an alias.
	/// </summary>
	public partial class TypedListFieldDefinition
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldAlias">The alias of the field in the typed list.</param>
		/// <param name="sourceEntityAlias">The entity alias the field is of.</param>
		/// <param name="mappedFieldInstance">The entity field.</param>
		public TypedListFieldDefinition(string fieldAlias, EntityAlias sourceEntityAlias, FieldElement mappedFieldInstance)
		{
			this.FieldAlias = fieldAlias;
			this.SourceEntityAlias = sourceEntityAlias;
			this.MappedFieldInstance = mappedFieldInstance;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the alias of the field in the typed list.
		/// </summary>
		public string FieldAlias { get; private set; }

		/// <summary>
		/// Gets the entity alias the field is of.
		/// </summary>
		public EntityAlias SourceEntityAlias { get; private set; }

		/// <summary>
		/// Gets the entity field.
		/// </summary>
		public FieldElement MappedFieldInstance { get; private set; }
		#endregion
	}
}
