namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Ordinals of the properties of fields (<see cref="DBField"/>) which can be used in filters, passed to the AllowInFilter attribute. The
	/// ordinals 10 to 16 are used by the properties of the field subclasses.
	/// </summary>
	public enum DBFieldDescriptors
	{
		/// <summary>The name of the field.</summary>
		FieldName = 0,
		/// <summary>The ordinal position of the field.</summary>
		OrdinalPosition = 1,
		/// <summary>The DB type of the field, as a string.</summary>
		TypeName = 2,
		/// <summary>The .NET type of the field.</summary>
		NETType = 3,
		/// <summary>The length of the field's type.</summary>
		Length = 4,
		/// <summary>The precision of the field's type.</summary>
		Precision = 5,
		/// <summary>The scale of the field's type.</summary>
		Scale = 6,
		/// <summary>Whether the field is nullable.</summary>
		IsNullable = 7,
		/// <summary>Whether the field is an identity field.</summary>
		IsIdentity = 8,
		/// <summary>Whether the field is a timestamp field.</summary>
		TimeStamp = 9,
		/// <summary>The name of the user defined type of the field.</summary>
		UDTName = 17
	}


	/// <summary>
	/// Ordinals of the properties of a schema (<see cref="DBSchema"/>) which can be used in filters, passed to the AllowInFilter attribute.
	/// </summary>
	public enum DBSchemaFilterableProperties
	{
		/// <summary>The name of the schema, prefixed with the catalog name.</summary>
		FullNameWithCatalog = 0,
		/// <summary>The sync source of the schema.</summary>
		SyncSource = 2,
		/// <summary>The date/time of the last sync with the model.</summary>
		LastSyncWithModelUTC = 3,
		/// <summary>The date/time of the last sync with the database.</summary>
		LastSyncWithDatabaseUTC = 4,
		/// <summary>The local override of the sync source.</summary>
		LocalOverrideSyncSource = 5,
		/// <summary>The effective sync source.</summary>
		EffectiveSyncSource = 6
	}


	/// <summary>
	/// Ordinals of the properties of stored procedure parameters (<see cref="DBStoredProcedureParameter"/>) which can be used in filters,
	/// passed to the AllowInFilter attribute.
	/// </summary>
	public enum DBElementPropertyForFiltering
	{
		/// <summary>The name of the parameter.</summary>
		Name = 0,
		/// <summary>The ordinal position of the parameter.</summary>
		OrdinalPosition,
		/// <summary>The DB type of the parameter, as a string.</summary>
		DBType,
		/// <summary>The .NET type of the parameter.</summary>
		NETType,
		/// <summary>The length of the parameter's type.</summary>
		Length,
		/// <summary>The precision of the parameter's type.</summary>
		Precision,
		/// <summary>The scale of the parameter's type.</summary>
		Scale,
		/// <summary>The name of the user defined type of the parameter.</summary>
		UDTName,
		/// <summary>The direction of the parameter.</summary>
		Direction,
		/// <summary>Whether the parameter is a resultset parameter.</summary>
		IsResultsetParameter,
		/// <summary>The stored procedure the parameter belongs to.</summary>
		ParentStoredProcedure
	}
}
