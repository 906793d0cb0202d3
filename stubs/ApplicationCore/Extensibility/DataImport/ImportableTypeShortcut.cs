// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A type shortcut to import: a short name for a .NET type.
	/// </summary>
	public class ImportableTypeShortcut
	{
		/// <summary>
		/// Creates the importable form of the type shortcut specified.
		/// </summary>
		/// <param name="typeShortcut">The type shortcut.</param>
		public ImportableTypeShortcut(TypeShortcut typeShortcut)
		{
			this.Shortcut = typeShortcut.Shortcut;
			this.SystemType = typeShortcut.SystemType;
			this.IsSystemType = typeShortcut.IsSystemType;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the shortcut name.
		/// </summary>
		public string Shortcut { get; private set; }

		/// <summary>
		/// Gets the .NET type the shortcut stands for.
		/// </summary>
		public Type SystemType { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the type is a system type.
		/// </summary>
		public bool IsSystemType { get; private set; }
		#endregion
	}
}
