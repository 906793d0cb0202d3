// Stand-in of the designer's application core (not among the sources): a field of an entity which is mapped onto a field of
// a related entity (a read-only field reached over a relationship).
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field mapped onto a field of a related entity.
	/// </summary>
	public class FieldMappedOntoRelatedField : IOutputSettingValuesTarget
	{
		/// <summary>Gets / sets the name.</summary>
		public string Name { get; set; }
		/// <summary>Gets / sets whether the field is read-only.</summary>
		public bool IsReadOnly { get; set; }
		/// <summary>Gets / sets the field it's mapped onto.</summary>
		public RelatedFieldInfo MappedField { get; set; }
		/// <summary>Gets the type (the type of the field it's mapped onto).</summary>
		public IFieldType FieldType
		{
			get { return ((this.MappedField == null) || (this.MappedField.Field == null)) ? null : this.MappedField.Field.FieldType; }
		}
		/// <summary>Gets the output setting values.</summary>
		public OutputSettingValues OutputSettingValues { get; } = new OutputSettingValues();
	}
}
