using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Transactions;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary> Object of map table value object</summary>
	[Serializable()]
	public class EntityFields : EntityFieldsCore<IEntityField>, IEntityFields
	{ 
		#region Class Constructor
		/// <summary>CTor. Initializes the object with the amount of fields specified</summary>
		/// <param name="amount">amount of fields to allocate.</param>
		public EntityFields(int amount) : base(amount)
		{
		}


		/// <summary>CTor. Initializes the object with the amount of fields specified, the inheritance info provider to use and a fast entity field index per name lookup dictionary</summary>
		/// <param name="amount">amount of fields to allocate</param>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use.</param>
		/// <param name="entityFieldIndexes">The fast lookup dictionary for getting field indexes per name.</param>
		public EntityFields(int amount, IInheritanceInfoProvider inheritanceInfoProviderToUse, Dictionary<string, int> entityFieldIndexes)
			: base(amount, inheritanceInfoProviderToUse, entityFieldIndexes)
		{
		}


		/// <summary>CTor. Initializes the object with the field array specified and an optional fast entity field index per name lookup dictionary</summary>
		/// <param name="fields">The fields to get in this object</param>
		/// <param name="entityFieldIndexes">The fast lookup dictionary for getting field indexes per name.</param>
		public EntityFields(IEntityFieldCore[] fields, Dictionary<string, int> entityFieldIndexes)
			: base(fields, null, entityFieldIndexes)
		{
		}


		/// <summary>CTor. Initializes the object with the field array specified, the inheritance info provider to use and an optional fast entity field index per name lookup dictionary</summary>
		/// <param name="fields">The fields to get in this object</param>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use.</param>
		/// <param name="entityFieldIndexes">The fast lookup dictionary for getting field indexes per name.</param>
		public EntityFields(IEntityFieldCore[] fields, IInheritanceInfoProvider inheritanceInfoProviderToUse, Dictionary<string, int> entityFieldIndexes)
			: base(fields, inheritanceInfoProviderToUse, entityFieldIndexes)
		{
		}


		/// <summary>CTor. Initializes the object with the complete set of values passed in. The values are cloned to prevent outside modification</summary>
		/// <param name="fields">The fields.</param>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use.</param>
		/// <param name="entityFieldIndexes">The entity field indexes.</param>
		/// <param name="pkFieldIndexes">The pk field indexes.</param>
		/// <param name="entityNamesOfFields">The entity names of fields.</param>
		internal EntityFields(IEntityField[] fields, IInheritanceInfoProvider inheritanceInfoProviderToUse, Dictionary<string, int> entityFieldIndexes, List<int> pkFieldIndexes, ListDictionary entityNamesOfFields)
			: base(fields, inheritanceInfoProviderToUse, entityFieldIndexes, pkFieldIndexes, entityNamesOfFields)
		{
		}
		#endregion


		/// <summary>
		/// Gets the fields in this object as an array of IFieldPersistenceInfo objects. This methods allocates a new array and fills it on each call
		/// with the fields in this fields object. 
		/// </summary>
		/// <returns>The fields in this field collection object as an IFieldPersistenceInfo array</returns>
		public IFieldPersistenceInfo[] GetAsPersistenceInfoArray()
		{
			return this.WrappedFieldsArray;
		}

		
		/// <summary>
		/// Clones this IEntityFields instance deeply
		/// </summary>
		/// <returns>Full copy of this object</returns>
		public virtual EntityFields Clone()
		{
			// The as cast yields null rather than throwing when the clone is not an EntityFields.
			return this.CreateDeepClone() as EntityFields;
		}


		/// <summary>
		/// Clones this IEntityFields instance as a shallow clone
		/// </summary>
		/// <returns>Shallow copy of this object</returns>
		public virtual EntityFields ShallowClone()
		{
			// As with Clone, the as cast returns null if the shallow clone is not an EntityFields.
			return this.CreateShallowClone() as EntityFields;
		}

		
		/// <summary>
		/// Clones this IEntityFields instance and sets all fields IsChanged property to true so they can be persisted directly to the database
		/// </summary>
		/// <returns>Cloned fields object with fields IsChanged property set to true.</returns>
		public virtual EntityFields CloneAsDirty()
		{
			// As with Clone, the as cast returns null if the dirty clone is not an EntityFields.
			return this.CreateDeepCloneAsDirty() as EntityFields;
		}


		#region Custom code
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator"/> that can be used to iterate through the collection.
		/// </returns>
		IEnumerator<IEntityField> IEnumerable<IEntityField>.GetEnumerator()
		{
			// The cast to the non-generic IEnumerable makes foreach use the non-generic enumerator
			// instead of this generic one. Each element is cast to IEntityField, so an element
			// that doesn't implement it throws InvalidCastException during iteration.
			foreach(IEntityField field in ((IEnumerable)this))
			{
				yield return field;
			}
		}


		/// <summary>
		/// Writes the XML representation of the values contained in the complete collection which aren't contained in other collections.
		/// </summary>
		/// <param name="aspects">The XmlFormatAspects to apply during the XML generation</param>
		/// <param name="parentDocument">Document to store part of the XML representation in</param>
		/// <param name="parentNode">Node to store part of the XML representation in</param>
		void IEntityFields.WriteXml(XmlFormatAspect aspects, XmlDocument parentDocument, XmlNode parentNode)
		{
			// have to make allowance for duplicates, we check if a fieldname has already been written out
			// and if so, don't write it out again. 
			Hashtable sanitycheckAlreadyWrittenFieldNames = new Hashtable();
			// Fields are written in index order. With Count at zero, nothing is appended to
			// parentNode.
			for(int i = 0; i<this.Count; i++)
			{
				IEntityField field = this[i];
				// Names are compared with the Hashtable's default case-sensitive string equality,
				// so "Id" and "ID" both get written. The first field with a name wins: for fields
				// named A, B, A, the fields at indexes 0 and 1 are written and index 2 is skipped.
				// A null Name makes ContainsKey throw ArgumentNullException.
				if(!sanitycheckAlreadyWrittenFieldNames.ContainsKey(field.Name))
				{
					// Only the key matters here; the value is a placeholder for the lookup.
					sanitycheckAlreadyWrittenFieldNames.Add(field.Name, null);
					XmlNode fieldNode;
					// The field creates its own node in parentDocument, so it can be appended to
					// parentNode below.
					field.WriteXml(aspects, parentDocument, out fieldNode);
					// attach the created subnode to the parent node supplied
					parentNode.AppendChild(fieldNode);
				}
			}
		}
		#endregion
	}
}
