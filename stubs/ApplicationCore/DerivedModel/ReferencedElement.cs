// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// An element referenced from a document: an entity or a value type.
	/// </summary>
	public class ReferencedElement
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the entity referenced, or null.
		/// </summary>
		public ReferencedEntity ReferencedEntity { get; set; }

		/// <summary>
		/// Gets or sets the value type referenced, or null.
		/// </summary>
		public ReferencedValueType ReferencedValueType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether no value type is referenced (the fields are the entity's own).
		/// </summary>
		public bool NoValueType { get; set; }
		#endregion


		/// <summary>
		/// Gets the path to the element without the start path specified: the navigators of the entity's path, then the
		/// value-typed fields of the value type's path, joined by dots.
		/// </summary>
		/// <param name="startPath">The path to leave out; null for none.</param>
		public string GetCombinedPathAsStringExcludingStartPath(SourceNavigatorPath startPath)
		{
			var parts = new List<string>();
			if(this.ReferencedEntity != null)
			{
				parts.AddRange(this.ReferencedEntity.Path.ToString(startPath).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries));
			}
			if(this.ReferencedValueType != null)
			{
				parts.AddRange(this.ReferencedValueType.Path.PathElements.Select(f => f.Name));
			}
			return string.Join(".", parts);
		}
	}
}
