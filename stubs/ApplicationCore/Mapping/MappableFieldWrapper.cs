// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// A field as a mapping or a typed list refers to it: the field itself, reached over a path of value-typed fields (empty for
	/// a field of the element itself).
	/// </summary>
	public class MappableFieldWrapper
	{
		/// <summary>
		/// Creates a new wrapper of the field specified, reached over the path specified.
		/// </summary>
		/// <param name="path">The value-typed fields walked to reach the field; null for none.</param>
		/// <param name="referredField">The field referred to.</param>
		public MappableFieldWrapper(IEnumerable<IMappableField> path, IMappableField referredField)
		{
			this.Path = new List<IMappableField>(path ?? new IMappableField[0]);
			this.ReferredField = referredField;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the value-typed fields walked to reach the referred field.
		/// </summary>
		public List<IMappableField> Path { get; private set; }

		/// <summary>
		/// Gets the field referred to.
		/// </summary>
		public IMappableField ReferredField { get; private set; }

		/// <summary>
		/// Gets the path with the referred field as a name for a target field: the field names joined by '_'.
		/// </summary>
		public string PathAsStringForTargetFieldName
		{
			get { return string.Join("_", this.Path.Concat(new[] { this.ReferredField }).Where(f => f != null).Select(f => f.Name)); }
		}
		#endregion
	}
}
