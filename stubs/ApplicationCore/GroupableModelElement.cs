// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Base class of the model elements which have a name, are placed in a group and contain fields: entities, value types, typed lists,
	/// typed views, stored procedure calls and table valued function calls.
	/// </summary>
	public abstract partial class GroupableModelElement : IOutputSettingValuesTarget
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group the element is placed in; empty for none.</param>
		protected GroupableModelElement(string name, string groupName)
		{
			this.Name = name;
			this.GroupName = groupName ?? string.Empty;
			this.ObjectID = Guid.NewGuid();
			this.Fields = new FieldElementCollection();
			this.OutputSettingValues = new OutputSettingValues();
		}


		/// <summary>
		/// Gets the name of the kind of element, as error messages name it, e.g. "entity".
		/// </summary>
		public string GetElementNameForErrorReporting()
		{
			return this.ElementTypeName;
		}


		/// <summary>
		/// Creates the source location data which points at this element, to navigate to it from a message.
		/// </summary>
		public SourceLocationData CreateSourceLocationDataObject()
		{
			return new ElementSourceLocationData(this);
		}


		/// <summary>
		/// Finds the field with the name specified (case sensitive).
		/// </summary>
		/// <param name="fieldName">The name of the field.</param>
		/// <returns>the field, or null if this element has no field with that name</returns>
		public FieldElement FindFieldByName(string fieldName)
		{
			return this.Fields.Find(f => f.Name == fieldName);
		}


		/// <summary>
		/// Adds the field specified to this element.
		/// </summary>
		/// <param name="toAdd">The field to add.</param>
		/// <returns>the field added</returns>
		public FieldElement AddField(FieldElement toAdd)
		{
			toAdd.ContainingElement = this;
			toAdd.FieldIndex = this.Fields.Count;
			this.Fields.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Returns the full name of this element.
		/// </summary>
		public override string ToString()
		{
			return this.FullName;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the group name; empty for none.
		/// </summary>
		public string GroupName { get; set; }

		/// <summary>
		/// Gets the full name: the group name and the name separated by a '.', or only the name if the element isn't in a group.
		/// </summary>
		public string FullName
		{
			get { return string.IsNullOrEmpty(this.GroupName) ? this.Name : this.GroupName + "." + this.Name; }
		}

		/// <summary>
		/// Gets or sets the unique ID of this element.
		/// </summary>
		public Guid ObjectID { get; set; }

		/// <summary>
		/// Gets the fields of this element, in their order.
		/// </summary>
		public FieldElementCollection Fields { get; private set; }

		/// <summary>
		/// Gets the values of the output settings set on this element.
		/// </summary>
		public OutputSettingValues OutputSettingValues { get; private set; }

		/// <summary>
		/// Gets the name of the kind of element, e.g. "entity".
		/// </summary>
		public abstract string ElementTypeName { get; }

		/// <summary>
		/// Gets the kind of element settings and rules target.
		/// </summary>
		public abstract FrameworkSettingTargetElementType TargetElementType { get; }
		#endregion
	}
}
