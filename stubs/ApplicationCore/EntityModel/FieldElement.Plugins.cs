// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The members of a field which the type-converter plugin (written against an older form of the project API, in which a field had one
	/// mapped database field and its own type converter) calls. The mapped field and the type converter are those of the field's first
	/// mapping onto a database field.
	/// </summary>
	public partial class FieldElement
	{
		#region Class Member Declarations
		private readonly List<FieldMapping> _mappings = new List<FieldMapping>();
		#endregion


		/// <summary>
		/// Registers a mapping of this field onto a database field (called by the FieldMapping constructor).
		/// </summary>
		internal void RegisterMapping(FieldMapping mapping)
		{
			_mappings.Add(mapping);
		}


		/// <summary>
		/// Sets the type converter of the field's mapping onto its database field; the field gets the .NET type the converter results in
		/// (where the converter's core type is known and has a system type shortcut).
		/// </summary>
		/// <param name="converter">The type converter to use.</param>
		/// <exception cref="InvalidOperationException">if the field isn't mapped onto a database field</exception>
		public void SetTypeConverter(TypeConverterDefinition converter)
		{
			var mapping = this.FirstMapping;
			if(mapping == null)
			{
				throw new InvalidOperationException(string.Format("The field '{0}' isn't mapped onto a database field.", this));
			}
			mapping.TypeConverterToUse = converter;
			var shortcut = converter.CoreType == null ? null : Project.CreateSystemTypeShortcut(converter.CoreType);
			if(shortcut != null)
			{
				this.TypeShortcut = shortcut;
				this.FieldType = shortcut;
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		public string FieldName
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Gets the .NET type of the field.
		/// </summary>
		public Type DotNetType
		{
			get { return this.FieldType == null ? null : this.FieldType.RepresentedType; }
		}

		/// <summary>
		/// Gets the database field the field is mapped onto; null if it isn't mapped.
		/// </summary>
		public IProjectElementFieldMapTargetElement MappedField
		{
			get { return this.FirstMapping == null ? null : this.FirstMapping.MappedTarget; }
		}

		/// <summary>
		/// Gets the type converter of the field's mapping onto its database field; null if none.
		/// </summary>
		public TypeConverterDefinition TypeConverter
		{
			get { return this.FirstMapping == null ? null : this.FirstMapping.TypeConverterToUse; }
		}

		/// <summary>
		/// Gets the field's first mapping onto a database field, or null if it has none.
		/// </summary>
		private FieldMapping FirstMapping
		{
			get { return _mappings.FirstOrDefault(m => m.MappedTarget != null); }
		}
		#endregion
	}
}
