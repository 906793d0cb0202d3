using System;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// SelfServicing entity field: an entity field which carries its own persistence information.
	/// </summary>
	[Serializable]
	public class EntityField : EntityFieldCore, IEntityField
	{
		#region Class Member Declarations
		private readonly IFieldPersistenceInfo _persistenceInfo;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldInfo">The definition of the field.</param>
		/// <param name="persistenceInfo">The persistence info of the field.</param>
		public EntityField(IFieldInfo fieldInfo, IFieldPersistenceInfo persistenceInfo) : base(fieldInfo)
		{
			_persistenceInfo = persistenceInfo;
		}


		/// <summary>
		/// CTor for a field which represents the expression specified, e.g. in a select list. The field has no persistence info.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="expressionToApply">The expression the field represents.</param>
		/// <param name="dataType">The .NET type of the expression's values.</param>
		public EntityField(string name, IExpression expressionToApply, Type dataType) : base(name, expressionToApply, dataType)
		{
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the persistence info of this field, or null if the field has none.
		/// </summary>
		public IFieldPersistenceInfo PersistenceInfo
		{
			get { return _persistenceInfo; }
		}

		/// <summary>
		/// Gets the name of the catalog of the target object. Empty if none.
		/// </summary>
		public string SourceCatalogName
		{
			get { return (_persistenceInfo == null) ? string.Empty : _persistenceInfo.SourceCatalogName; }
		}

		/// <summary>
		/// Gets the name of the schema of the target object. Empty if none.
		/// </summary>
		public string SourceSchemaName
		{
			get { return (_persistenceInfo == null) ? string.Empty : _persistenceInfo.SourceSchemaName; }
		}

		/// <summary>
		/// Gets the name of the target object. Empty if none.
		/// </summary>
		public string SourceObjectName
		{
			get { return (_persistenceInfo == null) ? string.Empty : _persistenceInfo.SourceObjectName; }
		}

		/// <summary>
		/// Gets the name of the target column. Empty if none.
		/// </summary>
		public string SourceColumnName
		{
			get { return (_persistenceInfo == null) ? string.Empty : _persistenceInfo.SourceColumnName; }
		}

		/// <summary>
		/// Gets a value indicating whether the target column is nullable.
		/// </summary>
		public bool SourceColumnIsNullable
		{
			get { return (_persistenceInfo == null) || _persistenceInfo.SourceColumnIsNullable; }
		}

		/// <summary>
		/// Gets the name of the db type of the target column. Empty if none.
		/// </summary>
		public string SourceColumnDbType
		{
			get { return (_persistenceInfo == null) ? string.Empty : _persistenceInfo.SourceColumnDbType; }
		}

		/// <summary>
		/// Gets the maximum length of the target column.
		/// </summary>
		public int SourceColumnMaxLength
		{
			get { return (_persistenceInfo == null) ? 0 : _persistenceInfo.SourceColumnMaxLength; }
		}

		/// <summary>
		/// Gets the precision of the target column.
		/// </summary>
		public byte SourceColumnPrecision
		{
			get { return (_persistenceInfo == null) ? (byte)0 : _persistenceInfo.SourceColumnPrecision; }
		}

		/// <summary>
		/// Gets the scale of the target column.
		/// </summary>
		public byte SourceColumnScale
		{
			get { return (_persistenceInfo == null) ? (byte)0 : _persistenceInfo.SourceColumnScale; }
		}

		/// <summary>
		/// Gets a value indicating whether the target column is an identity column.
		/// </summary>
		public bool IsIdentity
		{
			get { return (_persistenceInfo != null) && _persistenceInfo.IsIdentity; }
		}

		/// <summary>
		/// Gets the name of the sequence of the target column. Empty if none.
		/// </summary>
		public string IdentityValueSequenceName
		{
			get { return (_persistenceInfo == null) ? string.Empty : _persistenceInfo.IdentityValueSequenceName; }
		}

		/// <summary>
		/// Gets the type converter to use. Null if none.
		/// </summary>
		public TypeConverter TypeConverterToUse
		{
			get { return (_persistenceInfo == null) ? null : _persistenceInfo.TypeConverterToUse; }
		}

		/// <summary>
		/// Gets the .NET type of the column values as the provider returns them; the field's type if there's no persistence info.
		/// </summary>
		public Type ActualDotNetType
		{
			get { return ((_persistenceInfo == null) || (_persistenceInfo.ActualDotNetType == null)) ? this.DataType : _persistenceInfo.ActualDotNetType; }
		}
		#endregion
	}
}
