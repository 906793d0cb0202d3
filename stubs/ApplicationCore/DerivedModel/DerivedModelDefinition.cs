// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A derived model: a set of root documents.
	/// </summary>
	public class DerivedModelDefinition : IEnumerable<RootDocumentDefinition>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the model.</param>
		public DerivedModelDefinition(string name)
		{
			this.Name = name;
			this.Settings = new DerivedModelSettings();
			this.RootDocuments = new List<RootDocumentDefinition>();
		}

		/// <summary>Enumerates the root documents.</summary>
		public IEnumerator<RootDocumentDefinition> GetEnumerator()
		{
			return this.RootDocuments.GetEnumerator();
		}

		/// <summary>Enumerates the root documents.</summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>Gets the name of the model.</summary>
		public string Name { get; }
		/// <summary>Gets the settings of the model.</summary>
		public DerivedModelSettings Settings { get; }
		/// <summary>Gets the root documents.</summary>
		public List<RootDocumentDefinition> RootDocuments { get; }
	}
}
