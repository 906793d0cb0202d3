using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// The type of an element contained in a meta-data element. Names used for the same element type share the same value.
	/// </summary>
	public enum ContainedElementType
	{
		/// <summary>
		/// Catalog
		/// </summary>
		Catalog,
		/// <summary>
		/// Schema
		/// </summary>
		Schema,
		/// <summary>
		/// Table
		/// </summary>
		Table,
		/// <summary>
		/// Table field
		/// </summary>
		DBTableField,
		/// <summary>
		/// View
		/// </summary>
		View,
		/// <summary>
		/// View. Same value as View.
		/// </summary>
		DBView = View,
		/// <summary>
		/// View field
		/// </summary>
		DBViewField,
		/// <summary>
		/// Sequence
		/// </summary>
		Sequence,
		/// <summary>
		/// Foreign key constraint
		/// </summary>
		ForeignKeyConstraint,
		/// <summary>
		/// Unique constraint
		/// </summary>
		UniqueConstraint,
		/// <summary>
		/// Stored procedure
		/// </summary>
		StoredProcedure,
		/// <summary>
		/// Stored procedure parameter
		/// </summary>
		StoredProcedureParameter,
		/// <summary>
		/// Resultset of a stored procedure or table valued function
		/// </summary>
		StoredProcedureResultset,
		/// <summary>
		/// Table valued function
		/// </summary>
		TableValuedFunction,
		/// <summary>
		/// Any other element
		/// </summary>
		Custom
	}
}
