// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>A root document of a derived model.</summary>
	public class RootDocumentDefinition : DocumentDefinitionBase, IOutputSettingValuesTarget
	{
		/// <summary>Gets / sets the name.</summary>
		public string Name { get; set; }
		/// <summary>Gets the full name (model name and name).</summary>
		public string FullName
		{
			get { return (this.ContainingModel == null) ? this.Name : this.ContainingModel.Name + "." + this.Name; }
		}
		/// <summary>Gets / sets the model the document is in.</summary>
		public DerivedModelDefinition ContainingModel { get; set; }
		/// <summary>Gets the name of the model the document is in.</summary>
		public string ContainingModelName
		{
			get { return (this.ContainingModel == null) ? string.Empty : this.ContainingModel.Name; }
		}
		/// <summary>Gets the output setting values.</summary>
		public OutputSettingValues OutputSettingValues { get; } = new OutputSettingValues();
	}
}
