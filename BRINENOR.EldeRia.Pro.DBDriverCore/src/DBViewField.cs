using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BRINENOR.EldeRia.Pro.Core.Attributes;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class for modeling a field of a view. It's mappable as a field map target element.
	/// </summary>
	public class DBViewField : DBField, IProjectElementFieldMapTargetElement
	{
		#region Class Member Declarations
		private DBView _parentView;
		#endregion

		/// <summary>
		/// CTor. Uses a new DBTypeDefinition as type definition and binds up the Events immediately.
		/// </summary>
		public DBViewField() : this(string.Empty, new DBTypeDefinition(), string.Empty, true)
		{
		}


		/// <summary>
		/// CTor. Uses a new DBTypeDefinition as type definition.
		/// </summary>
		/// <param name="bindEvents">if set to <c>true</c> the events will be bound up.</param>
		internal DBViewField(bool bindEvents) : this(string.Empty, new DBTypeDefinition(), string.Empty, bindEvents)
		{
		}

		
		/// <summary>CTor. Binds up the events immediately.
		/// Uses a new DBTypeDefinition as type definition</summary>
		/// <param name="fieldName">Fieldname to copy.</param>
		public DBViewField(string fieldName) : this(fieldName, new DBTypeDefinition(), string.Empty, true)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldName">Name.</param>
		/// <param name="typeDefinition">Type definition to copy.</param>
		public DBViewField(string fieldName, DBTypeDefinition typeDefinition) : this(fieldName, typeDefinition, string.Empty, true)
		{
		}

		
		/// <summary>CTor</summary>
		/// <param name="fieldName">Fieldname to copy.</param>
		/// <param name="typeDefinition">Typedefinition to copy.</param>
		/// <param name="description">Description to copy.</param>
		/// <param name="bindEvents">if set to <c>true</c> the events will be bound up.</param>
		public DBViewField(string fieldName, DBTypeDefinition typeDefinition, string description, bool bindEvents = true) 
			: base(fieldName, typeDefinition, description, false, false, 0, bindEvents)
		{
		}


		#region IProjectElementFieldMapTargetElement Members

		/// <summary>
		/// A view column carries no default value, so the map target reports an empty string rather
		/// than null.
		/// </summary>
		string IProjectElementFieldMapTargetElement.DefaultValue
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Views carry no key constraints here, so key, default, computed and row-guid flags are
		/// fixed to false, whatever the base field holds.
		/// </summary>
		bool IProjectElementFieldMapTargetElement.IsForeignKey
		{
			get { return false; }
		}

		bool IProjectElementFieldMapTargetElement.IsPrimaryKey
		{
			get { return false; }
		}

		bool IProjectElementFieldMapTargetElement.IsNullable
		{
			get { return IsNullable; }
		}

		bool IProjectElementFieldMapTargetElement.IsTimeStamp
		{
			get { return IsTimeStamp; }
		}

		bool IProjectElementFieldMapTargetElement.HasDefaultValue
		{
			get { return false; }
		}

		bool IProjectElementFieldMapTargetElement.IsComputed
		{
			get { return false; }
		}

		bool IProjectElementFieldMapTargetElement.IsIdentity
		{
			get { return IsIdentity; }
		}

		bool IProjectElementFieldMapTargetElement.IsRowGUID
		{
			get { return false; }
		}

		/// <summary>
		/// Can be null until the field is added to a view, since the parent view is set only then.
		/// </summary>
		IProjectElementMapTargetElement IProjectElementFieldMapTargetElement.Parent
		{
			get { return ParentView; }
		}

		string IProjectElementFieldMapTargetElement.DbTypeAsString
		{
			get { return DbTypeAsString; }
		}

		string IProjectElementFieldMapTargetElement.NETTypeAsString
		{
			get { return NETTypeAsString; }
		}

		int IProjectElementFieldMapTargetElement.Length
		{
			get { return Length; }
		}

		int IProjectElementFieldMapTargetElement.Precision
		{
			get { return Precision; }
		}

		int IProjectElementFieldMapTargetElement.Scale
		{
			get { return Scale; }
		}

		string IProjectElementFieldMapTargetElement.UDTName
		{
			get { return UDTName; }
		}

		string IProjectElementFieldMapTargetElement.FieldName
		{
			get { return FieldName; }
		}

		/// <summary>
		/// Throws a NullReferenceException while ParentView is unset, because the parent's FullName
		/// is read unconditionally.
		/// </summary>
		string IProjectElementFieldMapTargetElement.FullName
		{
			get { return string.Format("{0}.{1}", ParentView.FullName, FieldName); }
		}

		DBTypeDefinition IProjectElementFieldMapTargetElement.TypeDefinition
		{
			get { return TypeDefinition; }
		}

		int IProjectElementFieldMapTargetElement.OrdinalPosition
		{
			get { return OrdinalPosition; }
		}

		Core.GeneralDataStructures.CustomProperties IProjectElementFieldMapTargetElement.CustomProperties
		{
			get { return CustomProperties; }
		}

		/// <summary>
		/// View columns are only read, never passed as parameters, so the direction is always
		/// Input.
		/// </summary>
		System.Data.ParameterDirection IProjectElementFieldMapTargetElement.Direction
		{
			get { return System.Data.ParameterDirection.Input; }
		}

		/// <summary>
		/// Views have no sequences bound to their fields, so there is never a default sequence.
		/// </summary>
		DBSequence IProjectElementFieldMapTargetElement.DefaultSequence
		{
			get { return null; }
		}

		#endregion

		/// <summary>Gets or sets the parent view for this view field. This is set when this
		/// field is added to a view.</summary>
		[AllowInFilter(10)]
		public DBView ParentView
		{
			get { return _parentView; }
			set { _parentView = value; }
		}


		/// <summary>
		/// Set/Get if a DBField is created by the designer, this can be used as
		/// a safety valve during the Export operation.
		/// </summary>
		public override bool CreatedByDesigner
		{
			get
			{
				return base.CreatedByDesigner;
			}
			// Any assigned value is ignored and false is stored, so a view field can never be
			// flagged as designer-created.
			set
			{
				//View field aren't created by designer.
				base.CreatedByDesigner = false;
			}
		}


		/// <summary>
		/// The ContainedElement Type this DBElement represents.
		/// </summary>
		protected internal override Core.ContainedElementType TypeOfDBElement
		{
			get
			{
				return Core.ContainedElementType.DBViewField;
			}
		}
	}
}
