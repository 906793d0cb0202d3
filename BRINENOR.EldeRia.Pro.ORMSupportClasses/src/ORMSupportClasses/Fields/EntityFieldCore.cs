using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the entity field classes: the definition of a field (through its IFieldInfo), its value state and its query aspects
	/// (aliases, aggregate function, expression).
	/// </summary>
	[Serializable]
	public abstract class EntityFieldCore : IEntityFieldCore, IEntityFieldCoreInternal, IFieldInfo
	{
		#region Class Member Declarations
		/// <summary>
		/// Gets or sets a value indicating whether the hash code of a string value is case sensitive (the default).
		/// </summary>
		public static bool CaseSensitiveStringHashCodes = true;
		private IFieldInfo _fieldInfo;
		private object _currentValue, _dbValue;
		private bool _isChanged, _isNull;
		private string _alias, _objectAlias;
		private AggregateFunction _aggregateFunctionToApply;
		private IExpression _expressionToApply;
		private int _fieldIndex;
		private IEntityFieldCore _linkedSuperTypeField;
		private List<IEntityFieldCore> _linkedSubTypeFields;
		private bool _isDiscriminatorColumn;
		[NonSerialized]
		private FieldStateBucket _stateBeforeEdit;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor for a field which still has to be defined, e.g. by ReadDefinitionFromXml.
		/// </summary>
		protected EntityFieldCore() : this(new EntityFieldInfo(string.Empty, string.Empty, typeof(object), false, false, true, true, 0, 0, 0, 0))
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldInfo">The definition of the field.</param>
		protected EntityFieldCore(IFieldInfo fieldInfo)
		{
			if(fieldInfo == null)
			{
				throw new ArgumentNullException("fieldInfo");
			}
			_fieldInfo = fieldInfo;
			_alias = fieldInfo.Name;
			_objectAlias = string.Empty;
			_fieldIndex = fieldInfo.FieldIndex;
			_isNull = true;
			_aggregateFunctionToApply = AggregateFunction.None;
			_linkedSubTypeFields = new List<IEntityFieldCore>();
		}


		/// <summary>
		/// CTor for a field which represents the expression specified, e.g. in a select list. The field has no containing entity.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="expressionToApply">The expression the field represents.</param>
		/// <param name="dataType">The .NET type of the expression's values.</param>
		protected EntityFieldCore(string name, IExpression expressionToApply, Type dataType)
			: this(new EntityFieldInfo(name, string.Empty, dataType ?? typeof(object), false, false, true, true, 0, 0, 0, 0))
		{
			_expressionToApply = expressionToApply;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Clones this field: the definition, the query aspects and the values. The linked subtype fields list is copied.
		/// </summary>
		/// <returns>the clone</returns>
		public virtual IEntityFieldCore Clone()
		{
			EntityFieldCore toReturn = (EntityFieldCore)this.MemberwiseClone();
			toReturn._linkedSubTypeFields = new List<IEntityFieldCore>(_linkedSubTypeFields);
			toReturn._stateBeforeEdit = null;
			return toReturn;
		}


		/// <summary>
		/// Sets the aggregate function to apply to this field.
		/// </summary>
		/// <param name="function">The function.</param>
		public void SetAggregateFunctionCore(AggregateFunction function)
		{
			_aggregateFunctionToApply = function;
		}


		/// <summary>
		/// Marks this field as the discriminator field of a target per entity hierarchy hierarchy.
		/// </summary>
		/// <param name="value">if set to <c>true</c> the field is the discriminator field.</param>
		public void SetDiscriminatorColumnFlag(bool value)
		{
			_isDiscriminatorColumn = value;
		}


		/// <summary>
		/// Accepts the current value as the value in the database: the db value becomes the current value and the field isn't changed anymore.
		/// </summary>
		public virtual void AcceptChange()
		{
			_dbValue = _currentValue;
			_isChanged = false;
		}


		/// <summary>
		/// Rejects the change of the current value: the current value is set back to the db value and the field isn't changed anymore.
		/// </summary>
		public virtual void RejectChange()
		{
			_currentValue = _dbValue;
			_isNull = (_dbValue == null);
			_isChanged = false;
		}


		/// <summary>
		/// Adds the field specified as a linked subtype field.
		/// </summary>
		/// <param name="subTypeField">The sub type field.</param>
		public void AddLinkedSubTypeField(IEntityFieldCore subTypeField)
		{
			if((subTypeField != null) && !_linkedSubTypeFields.Contains(subTypeField))
			{
				_linkedSubTypeFields.Add(subTypeField);
			}
		}


		/// <summary>
		/// Sets the index of the field in its fields collection.
		/// </summary>
		/// <param name="newIndex">The new index.</param>
		public void SetFieldIndex(int newIndex)
		{
			_fieldIndex = newIndex;
		}


		/// <summary>
		/// Writes the value specified as the current value, without checks. The IsChanged flag is left as is; IsNull follows the value.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ForcedCurrentValueWrite(object value)
		{
			_currentValue = (value == DBNull.Value) ? null : value;
			_isNull = (_currentValue == null);
		}


		/// <summary>
		/// Writes the values specified as the current value and the db value, without checks. The IsChanged flag is left as is.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="dbValue">The db value.</param>
		public void ForcedCurrentValueWrite(object value, object dbValue)
		{
			this.ForcedCurrentValueWrite(value);
			_dbValue = (dbValue == DBNull.Value) ? null : dbValue;
		}


		/// <summary>
		/// Sets the IsChanged flag to the value specified.
		/// </summary>
		/// <param name="isChanged">the new value of IsChanged</param>
		public void ForcedChangedWrite(bool isChanged)
		{
			_isChanged = isChanged;
		}


		/// <summary>
		/// Sets the IsNull flag to the value specified.
		/// </summary>
		/// <param name="isNull">the new value of IsNull</param>
		public void ForcedIsNullWrite(bool isNull)
		{
			_isNull = isNull;
		}


		/// <summary>
		/// Sets the db value and the current value to the value read from the database. The field isn't changed afterwards.
		/// </summary>
		/// <param name="value">The value read. DBNull.Value / null make the field null.</param>
		public void SetDbValue(object value)
		{
			object valueToSet = (value == DBNull.Value) ? null : value;
			_dbValue = valueToSet;
			_currentValue = valueToSet;
			_isNull = (valueToSet == null);
			_isChanged = false;
		}


		/// <summary>
		/// Writes the value state of this field as an element with the field's name: CurrentValue, DbValue, IsNull and IsChanged.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="aspects">The format aspects.</param>
		public void WriteXml(XmlWriter writer, XmlFormatAspect aspects)
		{
			writer.WriteStartElement(this.Name);
			writer.WriteValueAsElement("CurrentValue", _currentValue);
			writer.WriteValueAsElement("DbValue", _dbValue);
			writer.WriteElementString("IsNull", XmlConvert.ToString(_isNull));
			writer.WriteElementString("IsChanged", XmlConvert.ToString(_isChanged));
			writer.WriteEndElement();
		}


		/// <summary>
		/// Writes the value state of this field as a new node with the field's name of the document specified.
		/// </summary>
		/// <param name="aspects">The format aspects.</param>
		/// <param name="parentDocument">The document to create the node with.</param>
		/// <param name="fieldNode">The node created.</param>
		public void WriteXml(XmlFormatAspect aspects, XmlDocument parentDocument, out XmlNode fieldNode)
		{
			fieldNode = parentDocument.CreateElement(this.Name);
			fieldNode.AppendChild(CreateValueNode(parentDocument, "CurrentValue", _currentValue));
			fieldNode.AppendChild(CreateValueNode(parentDocument, "DbValue", _dbValue));
			XmlElement flagNode = parentDocument.CreateElement("IsNull");
			flagNode.InnerText = XmlConvert.ToString(_isNull);
			fieldNode.AppendChild(flagNode);
			flagNode = parentDocument.CreateElement("IsChanged");
			flagNode.InnerText = XmlConvert.ToString(_isChanged);
			fieldNode.AppendChild(flagNode);
		}


		/// <summary>
		/// Writes the definition of this field as a Field element: name, containing object, data type, aliases, aggregate function and the
		/// expression, if any.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteDefinitionAsXml(XmlWriter writer)
		{
			writer.WriteStartElement("Field");
			writer.WriteAttributeString("Name", this.Name);
			writer.WriteAttributeString("ContainingObjectName", this.ContainingObjectName);
			writer.WriteAttributeString("DataType", FieldUtilities.CreateFullTypeName(this.DataType));
			writer.WriteAttributeString("FieldIndex", XmlConvert.ToString(_fieldIndex));
			writer.WriteAttributeString("Alias", _alias);
			writer.WriteAttributeString("ObjectAlias", _objectAlias);
			writer.WriteAttributeString("AggregateFunction", ((int)_aggregateFunctionToApply).ToString());
			if(_expressionToApply != null)
			{
				writer.WriteStartElement("ExpressionToApply");
				_expressionToApply.WriteXml(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads the definition of this field as written by WriteDefinitionAsXml. The field gets a new field info with the name, containing object
		/// and data type read; the values are reset.
		/// </summary>
		/// <param name="reader">The reader, positioned on the Field element.</param>
		public void ReadDefinitionFromXml(XmlReader reader)
		{
			using(XmlReader localReader = reader.GetSubtreeReader())
			{
				while(localReader.LocalName != "Field")
				{
					if(!localReader.ReadNext())
					{
						return;
					}
				}
				int fieldIndex = XmlConvert.ToInt32(localReader.GetAttribute("FieldIndex") ?? "0");
				_fieldInfo = new EntityFieldInfo(localReader.GetAttribute("Name"), localReader.GetAttribute("ContainingObjectName"), XmlHelper.FindType(localReader.GetAttribute("DataType")),
										   false, false, true, true, fieldIndex, 0, 0, 0);
				_fieldIndex = fieldIndex;
				_alias = localReader.GetAttribute("Alias") ?? _fieldInfo.Name;
				_objectAlias = localReader.GetAttribute("ObjectAlias") ?? string.Empty;
				_aggregateFunctionToApply = (AggregateFunction)XmlConvert.ToInt32(localReader.GetAttribute("AggregateFunction") ?? "0");
				_expressionToApply = null;
				_currentValue = null;
				_dbValue = null;
				_isNull = true;
				_isChanged = false;
				while(localReader.ReadNext())
				{
					if(localReader.LocalName == "ExpressionToApply")
					{
						using(XmlReader expressionReader = localReader.GetSubtreeReader())
						{
							if(expressionReader.ReadNext())
							{
								_expressionToApply = Expression.CreateInstanceFromXml(expressionReader);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Returns a hash code based on the current value, so fields collections with the same primary key values have the same hash code.
		/// </summary>
		/// <returns>hash code</returns>
		public override int GetHashCode()
		{
			string valueAsString = _currentValue as string;
			if((valueAsString != null) && !CaseSensitiveStringHashCodes)
			{
				return valueAsString.ToUpperInvariant().GetHashCode();
			}
			return (_currentValue == null) ? 0 : _currentValue.GetHashCode();
		}


		/// <summary>
		/// Gets the hash code of this field as the key of an expression tree which holds it as a constant: equal for fields which
		/// are the same field of the same element with the same alias, object alias, aggregate and expression.
		/// </summary>
		/// <returns>the hash code</returns>
		public int GetHashCodeForExpressionKey()
		{
			return string.Join("|", this.ToString(), this.Alias, this.ObjectAlias, this.AggregateFunctionToApply.ToString(),
							   (this.ExpressionToApply == null) ? string.Empty : this.ExpressionToApply.ToString()).GetHashCode();
		}


		/// <summary>
		/// Returns the name of the field with its containing object, e.g. Customers.CustomerId.
		/// </summary>
		/// <returns>text of this field</returns>
		public override string ToString()
		{
			return string.IsNullOrEmpty(this.ContainingObjectName) ? this.Name : this.ContainingObjectName + "." + this.Name;
		}


		/// <summary>
		/// Creates a node with the name specified with the value specified as text and the value's type as attribute Type.
		/// </summary>
		private static XmlNode CreateValueNode(XmlDocument parentDocument, string name, object value)
		{
			XmlElement toReturn = parentDocument.CreateElement(name);
			toReturn.SetAttribute("Type", (value == null) ? XmlHelper.UnknownTypeName : value.GetType().FullName);
			toReturn.InnerText = XmlHelper.ObjectToXmlValue(value);
			return toReturn;
		}


		/// <summary>
		/// Sets the value state of the field to the state specified.
		/// </summary>
		/// <param name="state">The state.</param>
		void IEntityFieldCoreInternal.SetState(FieldStateBucket state)
		{
			if(state == null)
			{
				return;
			}
			_currentValue = state.CurrentValue;
			_dbValue = state.DbValue;
			_isChanged = state.IsChanged;
			_isNull = state.IsNull;
		}
		#endregion

		#region IEditableObject Members
		/// <summary>
		/// Starts an edit cycle: the value state is saved so CancelEdit can restore it.
		/// </summary>
		public void BeginEdit()
		{
			_stateBeforeEdit = new FieldStateBucket() { CurrentValue = _currentValue, DbValue = _dbValue, IsChanged = _isChanged, IsNull = _isNull };
		}


		/// <summary>
		/// Ends the edit cycle, keeping the changes made.
		/// </summary>
		public void EndEdit()
		{
			_stateBeforeEdit = null;
		}


		/// <summary>
		/// Cancels the edit cycle: the value state saved by BeginEdit is restored.
		/// </summary>
		public void CancelEdit()
		{
			((IEntityFieldCoreInternal)this).SetState(_stateBeforeEdit);
			_stateBeforeEdit = null;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the definition of this field.
		/// </summary>
		public IFieldInfo FieldInfo
		{
			get { return _fieldInfo; }
		}

		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		public string Name
		{
			get { return _fieldInfo.Name; }
		}

		/// <summary>
		/// Gets or sets the alias of the field in a select list. Null / empty sets the name of the field.
		/// </summary>
		public string Alias
		{
			get { return _alias; }
			set { _alias = string.IsNullOrEmpty(value) ? _fieldInfo.Name : value; }
		}

		/// <summary>
		/// Gets or sets the alias of the object the field belongs to in a query. Empty if none.
		/// </summary>
		public string ObjectAlias
		{
			get { return _objectAlias; }
			set { _objectAlias = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets the name of the entity the field belongs to.
		/// </summary>
		public string ContainingObjectName
		{
			get { return _fieldInfo.ContainingObjectName; }
		}

		/// <summary>
		/// Gets the name of the entity which defines the field.
		/// </summary>
		public string ActualContainingObjectName
		{
			get { return _fieldInfo.ActualContainingObjectName; }
		}

		/// <summary>
		/// Gets or sets the aggregate function to apply to the field in a query.
		/// </summary>
		public AggregateFunction AggregateFunctionToApply
		{
			get { return _aggregateFunctionToApply; }
			set { _aggregateFunctionToApply = value; }
		}

		/// <summary>
		/// Gets or sets the expression to apply to the field in a query.
		/// </summary>
		public IExpression ExpressionToApply
		{
			get { return _expressionToApply; }
			set { _expressionToApply = value; }
		}

		/// <summary>
		/// Gets or sets the current value. Setting a value marks the field as changed; null / DBNull.Value make it null.
		/// </summary>
		public virtual object CurrentValue
		{
			get { return _currentValue; }
			set
			{
				this.ForcedCurrentValueWrite(value);
				_isChanged = true;
			}
		}

		/// <summary>
		/// Gets the value as read from the database, or null.
		/// </summary>
		public object DbValue
		{
			get { return _dbValue; }
		}

		/// <summary>
		/// Gets the .NET type of the field's values.
		/// </summary>
		public Type DataType
		{
			get { return _fieldInfo.DataType; }
		}

		/// <summary>
		/// Gets a value indicating whether the field is (part of) the primary key.
		/// </summary>
		public bool IsPrimaryKey
		{
			get { return _fieldInfo.IsPrimaryKey; }
		}

		/// <summary>
		/// Gets a value indicating whether the field is (part of) a foreign key.
		/// </summary>
		public bool IsForeignKey
		{
			get { return _fieldInfo.IsForeignKey; }
		}

		/// <summary>
		/// Gets a value indicating whether the field can be null.
		/// </summary>
		public bool IsNullable
		{
			get { return _fieldInfo.IsNullable; }
		}

		/// <summary>
		/// Gets a value indicating whether the field is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return _fieldInfo.IsReadOnly; }
		}

		/// <summary>
		/// Gets the maximum length of the field's values.
		/// </summary>
		public int MaxLength
		{
			get { return _fieldInfo.MaxLength; }
		}

		/// <summary>
		/// Gets the precision of the field's values.
		/// </summary>
		public byte Precision
		{
			get { return _fieldInfo.Precision; }
		}

		/// <summary>
		/// Gets the scale of the field's values.
		/// </summary>
		public byte Scale
		{
			get { return _fieldInfo.Scale; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the current value was changed.
		/// </summary>
		public bool IsChanged
		{
			get { return _isChanged; }
			set { _isChanged = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the value of the field is null.
		/// </summary>
		public bool IsNull
		{
			get { return _isNull; }
			set { _isNull = value; }
		}

		/// <summary>
		/// Gets the index of the field in its fields collection.
		/// </summary>
		public int FieldIndex
		{
			get { return _fieldIndex; }
		}

		/// <summary>
		/// Gets or sets the supertype field this field is linked with.
		/// </summary>
		public IEntityFieldCore LinkedSuperTypeField
		{
			get { return _linkedSuperTypeField; }
			set { _linkedSuperTypeField = value; }
		}

		/// <summary>
		/// Gets the subtype fields linked with this field.
		/// </summary>
		public List<IEntityFieldCore> LinkedSubTypeFields
		{
			get { return _linkedSubTypeFields; }
		}
		#endregion
	}
}
