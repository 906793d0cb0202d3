using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Helper class to be able to track aliases used in a query element. Tracks the alias string but also
	/// keep track of all fields which have been aliased with that specific alias string. This is needed as our system
	/// separates the notion of objects and fields, so a field can have an alias even if it doesn't have a 
	/// object to project on. 
	/// </summary>
	public class SetAlias
	{
		#region Class Member Declerations
		/// <summary>
		/// Fields are keyed by the field objects' own equality, so a field registered twice is kept
		/// once, and two distinct field objects with the same name are both kept.
		/// </summary>
		private readonly HashSet<IEntityFieldCore> _aliasedFields;
		private string _aliasString;
		#endregion
		
		
		#region Class Constructors	
		/// <summary>
		/// CTor for an undefined (empty) alias.
		/// </summary>
		public SetAlias() : this(string.Empty)
		{
		}
		
		
		/// <summary>
		/// Public CTor
		/// </summary>
		/// <param name="aliasString">The alias string of the Alias</param>
		public SetAlias(string aliasString)
		{
			// A null alias string is accepted and counts as empty; ToString then returns null and
			// GetHashCode falls back to the object's own hash.
			_aliasString = aliasString;
			_aliasedFields = new HashSet<IEntityFieldCore>();
		}
		#endregion
		
		
		#region Class Property Declerations
		/// <summary>
		/// Gets a value indicating whether this instance is empty or not, that is: whether the alias string
		/// is null or empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return string.IsNullOrEmpty(_aliasString);
			}
		}
		
		public string AliasString
		{
			get { return _aliasString; }
		}
		#endregion
		
		
		#region Class Methods	

		/// <summary>
		/// Replaces the string value of the alias by the new value, and also updates all aliased fields with the new alias string.
		/// </summary>
		/// <param name="newValue">The new string to use as the alias</param>
		public void ReplaceAliasString(string newValue)
		{
			// The alias string is swapped first and then every registered field is rewritten to
			// it, so the set and its fields never keep different alias strings after this call.
			_aliasString = newValue;
			// update all fields with the new alias
			foreach(IEntityFieldCore field in _aliasedFields)
			{
				field.ObjectAlias = newValue;
			}
		}
		
		/// <summary>
		/// Replaces the existing field with the actual entity field as found outside this class. The field that has been replaced is removed from the 
		/// list, and the new field is assumed to already have the correct alias. The list will only have one value per field. If the oldField isn't 
		/// contained within the alias container, nothing happens. 
		/// </summary>
		/// <param name="oldField">The object which has to be replaced</param>
		/// <param name="newField">The object with the new value</param>
		public void ReplaceField(IEntityFieldCore oldField, IEntityFieldCore newField)
		{
			// old field has to be part of this alias
			if(!_aliasedFields.Contains(oldField))
			{
				// An unknown old field leaves the set unchanged, and the new field is then not
				// registered either.
				return;
			}
			_aliasedFields.Remove(oldField);
			// The new field is added without setting its ObjectAlias, so a caller must set the
			// alias on it before passing it in.
			_aliasedFields.Add(newField);
		}
		
		
		/// <summary>
		/// Based on the originalField given, return the aliased field which is containing the contents of the originalField and the alias it is aliased
		/// in this alias container. If none is found, the original field is returned. 
		/// </summary>
		/// <param name="originalField">The field inside the expression tree pointing to a database entity field</param>
		/// <returns>the aliased field which is can be used to project from</returns>
		public IEntityFieldCore GetAliasedFieldBasedOnOriginalField(IEntityFieldCore originalField)
		{
			// When no registered field matches, the field passed in is returned unchanged, never
			// null.
			IEntityFieldCore toReturn = originalField;
			foreach(IEntityFieldCore currentAliasedField in _aliasedFields)
			{
				// Both the actual and the declared containing object names must match, so a field
				// of a subtype does not match the same field name on its supertype.
				if(originalField.ActualContainingObjectName == currentAliasedField.ActualContainingObjectName && originalField.ContainingObjectName == currentAliasedField.ContainingObjectName)
				{
					// same source objects, check whether there's already an aliased field with the needed index
					if((currentAliasedField.FieldIndex >= 0 && originalField.FieldIndex == currentAliasedField.FieldIndex) ||
						(currentAliasedField.FieldIndex < 0 && originalField.Name == currentAliasedField.Name))
					{
						toReturn = currentAliasedField;
						break;
					}
				}
			}
			return toReturn;
		}
		
		/// <summary>
		/// Sets the object alias for the given field as this pseudo alias cid, and register the field. If the field already exists, it's silently ignored.
		/// </summary>
		/// <param name="field">The field.</param>
		public void SetObjectAliasForField(IEntityFieldCore field)
		{
			// The field's alias is overwritten even if it already had another one, and HashSet.Add
			// ignores a field that is already registered.
			field.ObjectAlias = this.AliasString;
			// register the field
			_aliasedFields.Add(field);
		}

		/// <summary>
		/// Checks whether the given field is registered as aliased with this alias.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns>true if the field is registered with this alias, false otherwise</returns>
		public bool ContainsAliasedField(IEntityFieldCore field)
		{
			return _aliasedFields.Contains(field);
		}
		#endregion
		
		#region Overrides of Object
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return _aliasString;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <remarks>Equality of the alias is based on the string value only.</remarks>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current
		/// <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			SetAlias setAlias = obj as SetAlias;
			// Only the alias string is compared, so two aliases with equal strings but different
			// field sets are equal; HashSet<SetAlias> relies on this.
			return (null!=setAlias) && (string.Equals(this.AliasString, setAlias.AliasString));
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/>
		/// is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		/// <remarks>Hashcode is for a significant part based on the string value only.</remarks>
		public override int GetHashCode()
		{
			// Equal non-null strings give equal hash codes, which keeps this consistent with
			// Equals.
			return (_aliasString == null) ? base.GetHashCode() : _aliasString.GetHashCode();
		}
		
		/// <summary>
		/// Removes the field. Added as the <see cref="_aliasedFields"/> is readonly.
		/// </summary>
		/// <param name="fieldToRemove">The field to remove.</param>
		public void RemoveField(IEntityFieldCore fieldToRemove)
		{
			_aliasedFields.Remove(fieldToRemove);
		}
		
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A clone of the current instance</returns>
		internal SetAlias Clone()
		{
			// The clone gets the same alias string but its own field objects, so renaming the
			// clone leaves the fields of this instance alone.
			SetAlias toReturn = new SetAlias(this.AliasString);
			foreach(IEntityFieldCore entityField in _aliasedFields)
			{
				// clone the field and register the clone with the new alias
				if(entityField is EntityField)
				{
					// A field that is not an EntityField is cast to EntityField2, so any other
					// field type makes this cast throw.
					IEntityFieldCore cloneField = (IEntityFieldCore)((EntityField)entityField).Clone();
					toReturn.SetObjectAliasForField(cloneField);
				}
				else
				{
					EntityField2 cloneField = (EntityField2)((EntityField2)entityField).Clone();
					toReturn.SetObjectAliasForField(cloneField);
				}
			}
			return toReturn;
		}
		#endregion
	}
}
