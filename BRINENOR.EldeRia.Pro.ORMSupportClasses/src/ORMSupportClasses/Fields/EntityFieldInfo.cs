using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The definition of an entity field, shared by all field objects of the same entity field.
	/// </summary>
	[Serializable]
	public class EntityFieldInfo : IFieldInfo
	{
		#region Class Member Declarations
		private readonly string _name, _containingObjectName;
		private string _actualContainingObjectName;
		private readonly Type _dataType;
		private readonly bool _isPrimaryKey, _isForeignKey, _isReadOnly, _isNullable;
		private readonly int _fieldIndex, _maxLength;
		private readonly byte _scale, _precision;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="containingObjectName">The name of the entity the field belongs to.</param>
		/// <param name="dataType">The .NET type of the field's values.</param>
		/// <param name="isPrimaryKey">if set to <c>true</c> the field is (part of) the primary key.</param>
		/// <param name="isForeignKey">if set to <c>true</c> the field is (part of) a foreign key.</param>
		/// <param name="isReadOnly">if set to <c>true</c> the field is read-only.</param>
		/// <param name="isNullable">if set to <c>true</c> the field can be null.</param>
		/// <param name="fieldIndex">The index of the field in the entity's fields.</param>
		/// <param name="maxLength">The maximum length of the field's values.</param>
		/// <param name="scale">The scale of the field's values.</param>
		/// <param name="precision">The precision of the field's values.</param>
		public EntityFieldInfo(string name, string containingObjectName, Type dataType, bool isPrimaryKey, bool isForeignKey, bool isReadOnly, bool isNullable,
						 int fieldIndex, int maxLength, byte scale, byte precision)
		{
			_name = name;
			_containingObjectName = containingObjectName ?? string.Empty;
			_actualContainingObjectName = _containingObjectName;
			_dataType = dataType;
			_isPrimaryKey = isPrimaryKey;
			_isForeignKey = isForeignKey;
			_isReadOnly = isReadOnly;
			_isNullable = isNullable;
			_fieldIndex = fieldIndex;
			_maxLength = maxLength;
			_scale = scale;
			_precision = precision;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		public string Name { get { return _name; } }
		/// <summary>
		/// Gets the name of the entity the field belongs to.
		/// </summary>
		public string ContainingObjectName { get { return _containingObjectName; } }
		/// <summary>
		/// Gets or sets the name of the entity which defines the field (the supertype in a hierarchy). By default the ContainingObjectName.
		/// </summary>
		public string ActualContainingObjectName
		{
			get { return _actualContainingObjectName; }
			set { _actualContainingObjectName = string.IsNullOrEmpty(value) ? _containingObjectName : value; }
		}
		/// <summary>
		/// Gets the .NET type of the field's values.
		/// </summary>
		public Type DataType { get { return _dataType; } }
		/// <summary>
		/// Gets the index of the field in the entity's fields.
		/// </summary>
		public int FieldIndex { get { return _fieldIndex; } }
		/// <summary>
		/// Gets a value indicating whether the field is (part of) the primary key.
		/// </summary>
		public bool IsPrimaryKey { get { return _isPrimaryKey; } }
		/// <summary>
		/// Gets a value indicating whether the field is (part of) a foreign key.
		/// </summary>
		public bool IsForeignKey { get { return _isForeignKey; } }
		/// <summary>
		/// Gets a value indicating whether the field can be null.
		/// </summary>
		public bool IsNullable { get { return _isNullable; } }
		/// <summary>
		/// Gets a value indicating whether the field is read-only.
		/// </summary>
		public bool IsReadOnly { get { return _isReadOnly; } }
		/// <summary>
		/// Gets the maximum length of the field's values.
		/// </summary>
		public int MaxLength { get { return _maxLength; } }
		/// <summary>
		/// Gets the precision of the field's values.
		/// </summary>
		public byte Precision { get { return _precision; } }
		/// <summary>
		/// Gets the scale of the field's values.
		/// </summary>
		public byte Scale { get { return _scale; } }
		#endregion
	}
}
