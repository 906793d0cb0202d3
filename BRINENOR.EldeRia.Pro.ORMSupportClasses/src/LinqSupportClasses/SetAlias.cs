using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// .NET2 compatible SetAlias class. Used to manage alias strings
	/// </summary>
	public class SetAlias
	{
		#region Class Property Declarations
		private HashSet<IEntityFieldCore> _aliasedFields;
		private string _aliasString;
		#endregion


		/// <summary>
		/// Initializes a new empty instance of the <see cref="SetAlias"/> class.
		/// </summary>
		public SetAlias() : this(string.Empty)
		{
		}

		#region Class Member Declarations
		private int _hashCode = -1;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="SetAlias"/> class.
		/// </summary>
		/// <param name="aliasString">The alias string.</param>
		public SetAlias(string aliasString)
		{
			_aliasString = aliasString;
		}


		/// <summary>
		/// Replaces the alias string. This in turn also replaces the aliases in the fields added as aliased fields. This
		/// means: every field aliased with this object will have its new object alias to its new value.
		/// </summary>
		/// <param name="newValue">The new alias string value.</param>
		public void ReplaceAliasString(string newValue)
		{
			_aliasString = newValue;
			// The cached hash is reset because the alias string it was computed from changes here;
			// a stale hash would leave this object unfindable in any hash set keyed on the old
			// value.
			_hashCode = -1;
			// Every field registered through SetObjectAliasForField follows the new alias, so
			// fields handed out earlier stay in step with this object.
			foreach (var field in this.AliasedFields)
			{
				field.ObjectAlias = newValue;
			}
		}


		/// <summary>
		/// Sets the object alias for field. This method also stores the field as an aliased field. Use this method to
		/// modify an alias string to be used for a field of a given entity.
		/// </summary>
		/// <param name="field">The field.</param>
		public void SetObjectAliasForField(IEntityFieldCore field)
		{
			// The field is renamed before it is stored, so a field in the set always carries this
			// object's alias until another caller changes it.
			field.ObjectAlias = this.AliasString;
			this.AliasedFields.Add(field);
		}
		

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return _aliasString;
		}


		/// <summary>
		/// Determines whether the specified field is an aliased field stored for this object.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns>
		/// 	<c>true</c> if the specified field is an aliased field stored for this object; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsAliasedField(IEntityFieldCore field)
		{
			return this.AliasedFields.Contains(field);
		}


		/// <summary>
		/// Replaces an aliased field stored for this object with a new instance.
		/// </summary>
		/// <param name="oldField">The old field.</param>
		/// <param name="newField">The new field.</param>
		public void ReplaceField(IEntityFieldCore oldField, IEntityFieldCore newField)
		{
			// An old field that is not registered leaves the set untouched, so the new field is
			// only added when it takes the old one's place.
			if(!this.AliasedFields.Contains(oldField))
			{
				return;
			}
			this.AliasedFields.Remove(oldField);
			this.AliasedFields.Add(newField);
		}


		/// <summary>
		/// Gets the aliased field based on an original field.
		/// </summary>
		/// <param name="originalField">The original field.</param>
		/// <returns>The aliased field</returns>
		public IEntityFieldCore GetAliasedFieldBasedOnOriginalField(IEntityFieldCore originalField)
		{
			var toReturn = originalField;
			foreach (var field in this.AliasedFields)
			{
				// A field matches when both containing object names are equal and, for a field
				// with a non-negative index, the indices match; a field with a negative index is
				// matched by name instead.
				if((originalField.ActualContainingObjectName == field.ActualContainingObjectName) &&
					(originalField.ContainingObjectName == field.ContainingObjectName) &&
					(((field.FieldIndex >= 0) && (originalField.FieldIndex == field.FieldIndex)) ||
					((field.FieldIndex < 0) && (originalField.Name == field.Name))))
				{
					toReturn = field;
					break;
				}
			}
			// When nothing matches, the original field is returned unchanged, so callers always
			// get a non-null field back for a non-null argument.
			return toReturn;
		}


		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			var toCheck = obj as SetAlias;
			if(toCheck == null)
			{
				return false;
			}
			// Equality rests only on the alias string, so two instances with different aliased
			// fields but the same string count as equal in a HashSet.
			return AliasString == toCheck.AliasString;
		}


		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// -1 marks "not computed", but a real hash of -1 or any negative value is never cached
			// and is simply computed again on each call.
			if(_hashCode >= 0)
			{
				return _hashCode;
			}
			// With a null alias string the hash falls back to object identity, while Equals still
			// treats two null-aliased instances as equal.
			var toReturn = (_aliasString==null ? base.GetHashCode() : _aliasString.GetHashCode());
			_hashCode = toReturn;
			return toReturn;
		}


		/// <summary>
		/// Removes the specified field from the aliased fields.
		/// </summary>
		/// <param name="fieldToRemove">The field to remove.</param>
		public void RemoveField(IEntityFieldCore fieldToRemove)
		{
			this.AliasedFields.Remove(fieldToRemove);
		}


		/// <summary>
		/// Clones this instance and returns it.
		/// </summary>
		/// <returns>The clone of this instance.</returns>
		internal SetAlias Clone()
		{
			var toReturn = new SetAlias(this.AliasString);
			foreach(var field in this.AliasedFields)
			{
				// Fields that are not EntityField are cast to EntityField2, so any other
				// IEntityFieldCore implementation throws InvalidCastException here.
				if (field is EntityField)
				{
					// Clones are registered through SetObjectAliasForField, so each cloned field
					// gets the clone's alias and the original fields stay attached only to this
					// instance.
					toReturn.SetObjectAliasForField(((EntityField)field).Clone());
				}
				else
				{
					var ef2 = (EntityField2)field;
					toReturn.SetObjectAliasForField(ef2.Clone());
				}
			}
			return toReturn;
		}



		/// <summary>
		///  Determines whether this object is empty (not aliased at all, i.e., empty aliased string)
		/// </summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(_aliasString); }
		}


		/// <summary>
		/// Gets the alias string for this object.
		/// </summary>
		public string AliasString
		{
			get
			{
				return _aliasString;
			}
		}


		/// <summary>
		/// Gets the aliased fields, creating the set on first use.
		/// </summary>
		private HashSet<IEntityFieldCore> AliasedFields
		{
			// The set is created lazily, so instances that never alias a field allocate no set.
			get { return _aliasedFields ?? (_aliasedFields = new HashSet<IEntityFieldCore>()); }
		}
	}
}
