// Stand-in of the designer's application core (not among the sources): the field ordering the code generator applies to
// field lists: by field index, then by name.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Orders fields.
	/// </summary>
	public static class FieldOrderingExtensions
	{
		/// <summary>
		/// Orders the fields by their index in their element, then by name.
		/// </summary>
		/// <typeparam name="T">The type of the fields.</typeparam>
		/// <param name="fields">The fields.</param>
		public static IEnumerable<T> ApplyFieldOrdering<T>(this IEnumerable<T> fields)
			where T : IFieldElementCore
		{
			return fields.OrderBy(f => f.FieldIndex).ThenBy(f => f.Name, ApplicationUtils.GetNameOrderingComparer());
		}
	}
}
