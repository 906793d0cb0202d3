// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The relational meta-data to import for one database driver: the targets the imported elements are mapped onto and
	/// the foreign key constraints between the tables among them.
	/// </summary>
	public class ImportableDBData
	{
		/// <summary>
		/// Creates a new, empty instance.
		/// </summary>
		public ImportableDBData()
		{
			this.Targets = new List<ImportableDBTarget>();
			this.ForeignKeyConstraints = new List<ImportableDBForeignKeyConstraint>();
		}


		/// <summary>
		/// Adds the target specified, unless it is already added (several elements can be mapped onto one target).
		/// </summary>
		/// <param name="toAdd">The target to add.</param>
		public void Add(ImportableDBTarget toAdd)
		{
			if((toAdd != null) && !this.Targets.Contains(toAdd))
			{
				this.Targets.Add(toAdd);
			}
		}


		/// <summary>
		/// Determines whether no target has been added.
		/// </summary>
		/// <returns>true if there are no targets</returns>
		public bool IsEmpty()
		{
			return this.Targets.Count == 0;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the id of the driver the meta-data belongs to.
		/// </summary>
		public string DriverID { get; set; }

		/// <summary>
		/// Gets the targets (tables, views, stored procedures, table valued functions, resultsets), in the order added.
		/// </summary>
		public List<ImportableDBTarget> Targets { get; private set; }

		/// <summary>
		/// Gets the foreign key constraints.
		/// </summary>
		public List<ImportableDBForeignKeyConstraint> ForeignKeyConstraints { get; private set; }
		#endregion
	}
}
