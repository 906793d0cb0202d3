// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A short name for a .NET type, used as a field type. The system shortcuts (e.g. "int") come with every project; the user can define
	/// more (e.g. for an enum type), which are custom shortcuts.
	/// </summary>
	public class TypeShortcut : IFieldType
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="shortcut">The short name.</param>
		/// <param name="systemType">The .NET type it stands for.</param>
		/// <param name="isSystemType">True for a shortcut every project has, false for one the user defined.</param>
		public TypeShortcut(string shortcut, Type systemType, bool isSystemType)
		{
			this.Shortcut = shortcut;
			this.SystemType = systemType;
			this.IsSystemType = isSystemType;
		}


		/// <summary>
		/// Creates a copy of this shortcut.
		/// </summary>
		public TypeShortcut Clone()
		{
			return new TypeShortcut(this.Shortcut, this.SystemType, this.IsSystemType);
		}


		/// <summary>
		/// Returns the short name.
		/// </summary>
		public override string ToString()
		{
			return this.Shortcut;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the short name.
		/// </summary>
		public string Shortcut { get; private set; }

		/// <summary>
		/// Gets the .NET type this shortcut stands for.
		/// </summary>
		public Type SystemType { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this is a shortcut every project has.
		/// </summary>
		public bool IsSystemType { get; private set; }

		/// <summary>
		/// Gets the kind of type: Scalar for system shortcuts, Custom for the ones the user defined.
		/// </summary>
		public FieldTypeKind KindOfType
		{
			get { return this.IsSystemType ? FieldTypeKind.Scalar : FieldTypeKind.Custom; }
		}

		/// <summary>
		/// Gets the .NET type represented.
		/// </summary>
		public Type RepresentedType
		{
			get { return this.SystemType; }
		}

		/// <summary>
		/// Gets the short name.
		/// </summary>
		public string TypeName
		{
			get { return this.Shortcut; }
		}

		/// <summary>
		/// Gets the name of the type as a project file names it as a field's type: the shortcut.
		/// </summary>
		public string FieldTypeForXml
		{
			get { return this.Shortcut; }
		}
		#endregion
	}
}
