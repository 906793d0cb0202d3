// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Data;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field of an entity, value type, typed view, or a parameter of a stored procedure call.
	/// </summary>
	public partial class FieldElement
	{
		/// <summary>
		/// CTor, for a field whose type is the .NET type of the type shortcut specified: a scalar.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="typeShortcut">The type shortcut the type is chosen with.</param>
		public FieldElement(string name, TypeShortcut typeShortcut) : this(name, new ScalarFieldType(typeShortcut.SystemType))
		{
			this.TypeShortcut = typeShortcut;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="fieldType">The type of the field: a scalar or a value type.</param>
		public FieldElement(string name, IFieldType fieldType)
		{
			this.Name = name;
			this.FieldType = fieldType;
			this.Description = string.Empty;
			this.Direction = ParameterDirection.Input;
		}


		/// <summary>
		/// Returns the name of the containing element and of this field, separated by a '.'.
		/// </summary>
		public override string ToString()
		{
			return this.ContainingElement == null ? this.Name : this.ContainingElement.FullName + "." + this.Name;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the type: a scalar (a .NET type) or a value type definition.
		/// </summary>
		public IFieldType FieldType { get; set; }

		/// <summary>
		/// Gets or sets the type shortcut the scalar type of this field is chosen with; null if the type is a value type.
		/// </summary>
		public TypeShortcut TypeShortcut { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is optional (nullable).
		/// </summary>
		public bool IsOptional { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is read-only.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is one of the identifying fields (the primary key) of its element.
		/// </summary>
		public bool IsPartOfIdentifyingFields { get; set; }

		/// <summary>
		/// Gets a value indicating whether the field is the discriminator field of its (entity) element.
		/// </summary>
		public bool IsDiscriminator
		{
			get
			{
				var entity = this.ContainingElement as EntityDefinition;
				return (entity != null) && (entity.DiscriminatorField == this);
			}
		}

		/// <summary>
		/// Gets or sets the maximum length; 0 if not applicable.
		/// </summary>
		public int MaxLength { get; set; }

		/// <summary>
		/// Gets or sets the precision; 0 if not applicable.
		/// </summary>
		public int Precision { get; set; }

		/// <summary>
		/// Gets or sets the scale; 0 if not applicable.
		/// </summary>
		public int Scale { get; set; }

		/// <summary>
		/// Gets or sets the direction, for a parameter of a stored procedure call.
		/// </summary>
		public ParameterDirection Direction { get; set; }

		/// <summary>
		/// Gets or sets the index of the field in its element.
		/// </summary>
		public int FieldIndex { get; set; }

		/// <summary>
		/// Gets or sets the element which contains this field.
		/// </summary>
		public GroupableModelElement ContainingElement { get; set; }
		#endregion
	}
}
