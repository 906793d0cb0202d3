using System;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The persistence information of a field: the target column the field is mapped on, with its database type information.
	/// </summary>
	[Serializable]
	public class FieldPersistenceInfo : IFieldPersistenceInfo
	{
		#region Class Member Declarations
		private readonly string _sourceCatalogName, _sourceSchemaName, _sourceObjectName, _sourceColumnName, _sourceColumnDbType, _identityValueSequenceName;
		private readonly bool _sourceColumnIsNullable, _isIdentity;
		private readonly int _sourceColumnMaxLength;
		private readonly byte _sourceColumnScale, _sourceColumnPrecision;
		[NonSerialized]
		private TypeConverter _typeConverterToUse;
		private readonly Type _actualDotNetType;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="sourceCatalogName">Name of the catalog of the target object. Empty if not applicable.</param>
		/// <param name="sourceSchemaName">Name of the schema of the target object. Empty if not applicable.</param>
		/// <param name="sourceObjectName">Name of the target object (table / view).</param>
		/// <param name="sourceColumnName">Name of the target column.</param>
		/// <param name="sourceColumnIsNullable">if set to <c>true</c> the target column is nullable.</param>
		/// <param name="sourceColumnDbType">Name of the db type of the target column (a name of the provider's db type enum).</param>
		/// <param name="sourceColumnMaxLength">Maximum length of the target column.</param>
		/// <param name="sourceColumnScale">Scale of the target column.</param>
		/// <param name="sourceColumnPrecision">Precision of the target column.</param>
		/// <param name="isIdentity">if set to <c>true</c> the target column is an identity column.</param>
		/// <param name="identityValueSequenceName">Name of the sequence of the target column. Empty if none.</param>
		/// <param name="typeConverterToUse">The type converter to use. Null if none.</param>
		/// <param name="actualDotNetType">The .NET type of the column values as the provider returns them.</param>
		public FieldPersistenceInfo(string sourceCatalogName, string sourceSchemaName, string sourceObjectName, string sourceColumnName,
									bool sourceColumnIsNullable, string sourceColumnDbType, int sourceColumnMaxLength, byte sourceColumnScale, byte sourceColumnPrecision,
									bool isIdentity, string identityValueSequenceName, TypeConverter typeConverterToUse, Type actualDotNetType)
		{
			_sourceCatalogName = sourceCatalogName ?? string.Empty;
			_sourceSchemaName = sourceSchemaName ?? string.Empty;
			_sourceObjectName = sourceObjectName ?? string.Empty;
			_sourceColumnName = sourceColumnName ?? string.Empty;
			_sourceColumnIsNullable = sourceColumnIsNullable;
			_sourceColumnDbType = sourceColumnDbType ?? string.Empty;
			_sourceColumnMaxLength = sourceColumnMaxLength;
			_sourceColumnScale = sourceColumnScale;
			_sourceColumnPrecision = sourceColumnPrecision;
			_isIdentity = isIdentity;
			_identityValueSequenceName = identityValueSequenceName ?? string.Empty;
			_typeConverterToUse = typeConverterToUse;
			_actualDotNetType = actualDotNetType;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the catalog the target object is in.
		/// </summary>
		public string SourceCatalogName { get { return _sourceCatalogName; } }
		/// <summary>
		/// Gets the name of the schema the target object is in.
		/// </summary>
		public string SourceSchemaName { get { return _sourceSchemaName; } }
		/// <summary>
		/// Gets the name of the target object.
		/// </summary>
		public string SourceObjectName { get { return _sourceObjectName; } }
		/// <summary>
		/// Gets the name of the target column.
		/// </summary>
		public string SourceColumnName { get { return _sourceColumnName; } }
		/// <summary>
		/// Gets a value indicating whether the target column is nullable.
		/// </summary>
		public bool SourceColumnIsNullable { get { return _sourceColumnIsNullable; } }
		/// <summary>
		/// Gets the name of the db type of the target column.
		/// </summary>
		public string SourceColumnDbType { get { return _sourceColumnDbType; } }
		/// <summary>
		/// Gets the maximum length of the target column.
		/// </summary>
		public int SourceColumnMaxLength { get { return _sourceColumnMaxLength; } }
		/// <summary>
		/// Gets the precision of the target column.
		/// </summary>
		public byte SourceColumnPrecision { get { return _sourceColumnPrecision; } }
		/// <summary>
		/// Gets the scale of the target column.
		/// </summary>
		public byte SourceColumnScale { get { return _sourceColumnScale; } }
		/// <summary>
		/// Gets a value indicating whether the target column is an identity column.
		/// </summary>
		public bool IsIdentity { get { return _isIdentity; } }
		/// <summary>
		/// Gets the name of the sequence of the target column. Empty if none.
		/// </summary>
		public string IdentityValueSequenceName { get { return _identityValueSequenceName; } }
		/// <summary>
		/// Gets the type converter to use. Null if none.
		/// </summary>
		public TypeConverter TypeConverterToUse { get { return _typeConverterToUse; } }
		/// <summary>
		/// Gets the .NET type of the column values as the provider returns them.
		/// </summary>
		public Type ActualDotNetType { get { return _actualDotNetType; } }
		#endregion
	}
}
