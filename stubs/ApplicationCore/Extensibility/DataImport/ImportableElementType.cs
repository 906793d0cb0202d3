// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The kinds of elements an importer offers. The importers create raw elements under the *Definition names and select
	/// them under the shorter names: those are aliases with the same values.
	/// </summary>
	public enum ImportableElementType
	{
		/// <summary>An entity.</summary>
		Entity,
		/// <summary>A value type.</summary>
		ValueType,
		/// <summary>A typed list.</summary>
		TypedList,
		/// <summary>A typed view.</summary>
		TypedView,
		/// <summary>A stored procedure call.</summary>
		SPCall,
		/// <summary>A table valued function call.</summary>
		TvfCall,
		/// <summary>A root document of a derived model.</summary>
		RootDocument,

		/// <summary>Alias of Entity.</summary>
		EntityDefinition = Entity,
		/// <summary>Alias of ValueType.</summary>
		ValueTypeDefinition = ValueType,
		/// <summary>Alias of TypedList.</summary>
		TypedListDefinition = TypedList,
		/// <summary>Alias of TypedView.</summary>
		TypedViewDefinition = TypedView,
		/// <summary>Alias of TypedView.</summary>
		TypedViewStruct = TypedView,
		/// <summary>Alias of SPCall.</summary>
		SPCallDefinition = SPCall,
		/// <summary>Alias of SPCall.</summary>
		Procedure = SPCall,
		/// <summary>Alias of TvfCall.</summary>
		TvfCallDefinition = TvfCall,
		/// <summary>Alias of TvfCall.</summary>
		TableValuedFunction = TvfCall,
		/// <summary>Alias of RootDocument.</summary>
		DerivedModelRootDocument = RootDocument
	}
}
