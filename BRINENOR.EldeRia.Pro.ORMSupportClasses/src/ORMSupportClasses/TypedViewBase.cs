using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// base class for typed view generated classes.
	/// </summary>
	/// <typeparam name="T">Type of the row in the view</typeparam>
	[Serializable()]
	[DesignerCategory("Code")]
	public abstract class TypedViewBase<T> : DataTable, IEnumerable<T>, IEnumerable, IOwnedDataSerializable where T:DataRow
	{
		/// <summary>
		/// CTor.
		/// </summary>
		protected TypedViewBase()
		{
			// DataTable defaults to XML remoting. Binary is set in both constructors so that
			// standard serialization stays compact.
			this.RemotingFormat = SerializationFormat.Binary;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		protected TypedViewBase(string tableName):base(tableName)
		{
			this.RemotingFormat = SerializationFormat.Binary;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="TypedViewBase{T}" /> class with the specified <see cref="T:System.Runtime.Serialization.SerializationInfo" /> and <see cref="T:System.Runtime.Serialization.StreamingContext" />.
		/// </summary>
		/// <param name="info">The data to populate the object.</param>
		/// <param name="context">The destination for this deserialization.</param>
		protected TypedViewBase(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Both sides must use the same Optimization value. Otherwise the entry read below is
			// missing and GetValue throws SerializationException.
			if(SerializationHelper.Optimization == 0)
			{
				// GetObjectData writes this entry only in the matching non-optimized branch.
				RemotingFormat = (SerializationFormat)info.GetValue("_remotingFormat", typeof(SerializationFormat));
				return;
			}

			// This must run before the rows are read, so the columns a subclass defines in
			// InitClass exist to receive the data.
			InitClass();
			// The "_" entry holds the bytes written by GetObjectData.
			SerializationHelper.DeserializeSimpleReadOnlyTableData(new SerializationReader((byte[])info.GetValue("_", typeof (byte[]))), this);
		}


		/// <summary>
		/// Gets the serialization data for the object.
		/// </summary>
		/// <param name="info">The data to populate the object.</param>
		/// <param name="context">The destination for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(SerializationHelper.Optimization == 0)
			{
				info.AddValue("_remotingFormat", this.RemotingFormat);
				base.GetObjectData(info, context);
				return;
			}

			// In optimized mode the whole table goes into one byte array. The base DataTable data
			// is not written.
			var ser = new FastSerializer();
			var resultList = ser.Serialize(this).ToArray();
			info.AddValue("_", resultList);
			// These entries are written as null so the DataTable deserialization constructor,
			// which runs first, finds the names it reads and loads nothing from them.
			info.AddValue("XmlSchema", null);
			info.AddValue("XmlDiffGram", null);
		}


		/// <summary>
		/// Serializes the owned data object to the writer specified, with the context object provided. 
		/// </summary>
		/// <param name="writer">The writer to write the data to.</param>
		/// <param name="context">The context object to use.</param>
		public virtual void SerializeOwnedData(SerializationWriter writer, object context)
		{
			SerializationHelper.SerializeSimpleReadOnlyTableData(writer, this);
		}


		/// <summary>
		/// Deserializes the owned data object from the reader specified, with the context object provided.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="context">The context.</param>
		public virtual void DeserializeOwnedData(SerializationReader reader, object context)
		{
			SerializationHelper.DeserializeSimpleReadOnlyTableData(reader, this);
		}


		/// <summary>
		/// Initialize the class 
		/// </summary>
		protected virtual void InitClass()
		{
		}

		/// <summary>
		/// Called when initialized
		/// </summary>
		protected virtual void OnInitialized()
		{
		}


		/// <summary>
		/// Selects all rows in the table.
		/// </summary>
		/// <returns>Selected rows.</returns>
		public T[] Select()
		{
			// The cast succeeds only if the returned array's runtime type is T[]. Otherwise it
			// throws InvalidCastException. The same applies to the overloads below.
			return (T[])base.Select();
		}


		/// <summary>
		/// Selects the rows in the table matching the filter specified.
		/// </summary>
		/// <param name="filterExpression">The filter expression.</param>
		/// <returns>Selected rows.</returns>
		public T[] Select(string filterExpression)
		{
			return (T[])base.Select(filterExpression);
		}


		/// <summary>
		/// Selects the rows in the table matching the filter specified, sorted by the sort specified.
		/// </summary>
		/// <param name="filterExpression">The filter expression.</param>
		/// <param name="sort">The sort.</param>
		/// <returns>Selected rows.</returns>
		public T[] Select(string filterExpression, string sort)
		{
			return (T[])base.Select(filterExpression, sort);
		}


		/// <summary>
		/// Selects the rows in the table matching the filter and record states specified, sorted by the sort specified.
		/// </summary>
		/// <param name="filterExpression">The filter expression.</param>
		/// <param name="sort">The sort.</param>
		/// <param name="recordStates">The record states.</param>
		/// <returns>Selected rows.</returns>
		public T[] Select(string filterExpression, string sort, DataViewRowState recordStates)
		{
			return (T[])base.Select(filterExpression, sort, recordStates);
		}


		/// <summary>
		/// Gets the type of the row in this table
		/// </summary>
		/// <returns>Typeof the row</returns>
		protected override Type GetRowType()
		{
			// Makes the table create rows of type T, which the casts in this class depend on.
			return typeof(T);
		}


		/// <summary>
		/// Enumerates over all rows in this table.
		/// </summary>
		/// <returns>Enumerator over T elements</returns>
		public IEnumerator<T> GetEnumerator()
		{
			// Any row that is not a T throws InvalidCastException here. Changing Rows while
			// enumerating throws too.
			foreach(T row in this.Rows)
			{
				yield return row;
			}
		}


		/// <summary>
		/// Enumerates over all rows in this table
		/// </summary>
		/// <returns>enumerator over all objects in this collection</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		/// <summary>
		/// Gets the count of the collection
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get { return ((DataTable)this).Rows.Count; }
		}


		/// <summary>
		/// Returns the rowobject at the index specified
		/// </summary>
		/// <param name="index">the index of the row</param>
		/// <returns>rowobject at the index specified</returns>
		public T this[int index]
		{
			get { return (T)((DataTable)this).Rows[index]; }
		}
	}
}
