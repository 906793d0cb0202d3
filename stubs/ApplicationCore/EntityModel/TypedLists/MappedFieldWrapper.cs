// Stand-in of the designer's application core (not among the sources): a field reached over a path (for fields of value
// types: the value-typed field, then the value type's field). The stand-in's paths hold the field alone.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A field with the path to it.
	/// </summary>
	public class MappedFieldWrapper
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		public MappedFieldWrapper(IFieldElementCore field)
		{
			this.Path = new List<object>();
			if(field != null)
			{
				this.Path.Add(field);
			}
		}

		/// <summary>Gets the path: the fields from the element's field to the field.</summary>
		public List<object> Path { get; }

		/// <summary>Gets the path as a name for a target field: the field names joined by '_'.</summary>
		public string PathAsStringForTargetFieldName
		{
			get { return string.Join("_", this.Path.OfType<IFieldElementCore>().Select(f => f.Name)); }
		}
	}
}
