// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>A path of navigators.</summary>
	public class SourceNavigatorPath
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="pathElements">The navigators of the path.</param>
		public SourceNavigatorPath(List<Navigator> pathElements)
		{
			this.PathElements = pathElements ?? new List<Navigator>();
		}

		/// <summary>Gets the path from the index given on.</summary>
		public SourceNavigatorPath NewFromIndex(int index)
		{
			return new SourceNavigatorPath(this.PathElements.Skip(index).ToList());
		}

		/// <summary>Gets the path as text (navigator names joined by '.'), without the path given at its start.</summary>
		public string ToString(SourceNavigatorPath pathToExclude)
		{
			int skip = (pathToExclude == null) ? 0 : pathToExclude.Length;
			return string.Join(".", this.PathElements.Skip(skip).Select(n => n.Name));
		}

		/// <summary>Gets the path as text.</summary>
		public override string ToString()
		{
			return ToString(null);
		}

		/// <summary>Gets the number of navigators.</summary>
		public int Length
		{
			get { return this.PathElements.Count; }
		}
		/// <summary>Gets the navigators.</summary>
		public List<Navigator> PathElements { get; }
	}
}
