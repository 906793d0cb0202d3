// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A value type referenced from a document, reached over a path of fields.
	/// </summary>
	public class ReferencedValueType
	{
		/// <summary>
		/// Creates a new reference.
		/// </summary>
		/// <param name="valueType">The value type referenced.</param>
		public ReferencedValueType(ValueTypeDefinition valueType)
		{
			this.ValueType = valueType;
			this.Path = new FieldPath();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the value type referenced.
		/// </summary>
		public ValueTypeDefinition ValueType { get; private set; }

		/// <summary>
		/// Gets the path to the value type.
		/// </summary>
		public FieldPath Path { get; private set; }
		#endregion
	}
}
