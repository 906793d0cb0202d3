// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A derived model, to import with its root documents.
	/// </summary>
	public class ImportableDerivedModel
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the id of the derived model.
		/// </summary>
		public Guid ObjectID { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the name of the target framework.
		/// </summary>
		public string TargetFrameworkName { get; set; }

		/// <summary>
		/// Gets or sets the model's settings as XML.
		/// </summary>
		public string SettingDataXml { get; set; }
		#endregion
	}
}
