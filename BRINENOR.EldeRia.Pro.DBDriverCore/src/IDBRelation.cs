namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// Interface with which the DBRelation type objects are accessed.
	/// </summary>
	public interface IDBRelation
	{
		/// <summary>Access to the Relation's FK in case of an M:N relation</summary>
		IDBForeignKeyConstraint Table1TableIntermediateFK { get; set; }

		/// <summary>Access to the Relation's FK in case of an M:N relation</summary>
		IDBForeignKeyConstraint TableIntermediateTable2FK { get; set; }

		/// <summary>Access to the Relation's FK in case of an 1:N relation or 1:1 relation</summary>
		IDBForeignKeyConstraint Table1Table2FK { get; set; }

		/// <summary>Access to the Type of this relation.</summary>
		RelationType Type { get; set; }


		/// <summary>Read only Access to the IDBTable which has to be seen as the first table in a relation</summary>
		IDBTable Table1 { get; }

		/// <summary>Read only Access to the IDBTable which has to be seen as the last table in a relation</summary>
		IDBTable Table2 { get; }

		/// <summary>Read only Access to the IDBTable which is the intermediate table in a M:N relation.</summary>
		IDBTable TableIntermediate { get; }
	}
}
