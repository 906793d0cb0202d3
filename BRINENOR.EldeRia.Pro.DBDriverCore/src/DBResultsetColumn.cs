namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Runtime.Serialization.Formatters;

	/// <summary>
	/// Generic class for column objects, to be used in resultsets of stored procedures
	/// </summary>
	[Serializable]
	[Obsolete("This class is obsolete since the 25-sep-2003 release", false)]
	public class DBResultsetColumn : DBElementBase, IDBResultsetColumn
	{
		/// <summary>
		/// Name of the field in the database.
		/// </summary>
		private string _columnName;
		
		/// <summary>
		/// The position of the column in the resultset row
		/// </summary>
		private int _ordinalPosition;
   
		/// <summary>
		/// maximum length for the column specified. This equals the size field of the column in Table Structure editor
		/// </summary>
		private int _maxLength;

		/// <summary>
		/// The System.Type instance.
		/// </summary>
		private Type _columnNetType;

		/// <summary>
		/// the sp to which this column belongs
		/// </summary>
		private IDBStoredProcedure _returnedByStoredProcedure;


		/// <summary>
		/// CTor
		/// </summary>
		public DBResultsetColumn() 
		{
			// Only the name gets a non-null default. The ordinal position and max length start at
			// 0, and the type and owning procedure start as null.
			_columnName = String.Empty;
			_returnedByStoredProcedure = null;
			_columnNetType = null;
		}



		/// <summary>
		/// The Name of the column
		/// </summary>	
		public virtual string ColumnName 
		{
			get{ return _columnName;}
			set{ _columnName = value;}
		}
			
			
		
		/// <summary>
		/// The position of the column in the resultset row
		/// </summary>
		public virtual int OrdinalPosition
		{
			// The getter returns whatever was set, with no check against the procedure's actual
			// columns.
			get{ return _ordinalPosition;}
			set{ _ordinalPosition = value;}
		}


		/// <summary>
		/// Maximum length of this column as defined in the database
		/// </summary>
		public virtual int MaxLength
		{
			// The value is stored as given; no length from the procedure's resultset is enforced
			// here.
			get{ return _maxLength;}
			set{ _maxLength = value;}
		}
			
		/// <summary>
		/// Access to the System.Type member _columnNetType.
		/// </summary>
		public virtual Type ColumnNetType
		{
			get	{ return _columnNetType; }
			set	{ _columnNetType = value; }
		}


		/// <summary>
		/// Access to the StoredProcedure member _returnedByStoredProcedure
		/// </summary>
		public virtual IDBStoredProcedure ReturnedByStoredProcedure
		{
			get	{ return _returnedByStoredProcedure; }
			set	{ _returnedByStoredProcedure = value; }
		}	
	}
}
