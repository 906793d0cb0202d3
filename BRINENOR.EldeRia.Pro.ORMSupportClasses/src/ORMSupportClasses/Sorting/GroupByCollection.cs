using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The fields of a GROUP BY clause, with an optional having clause. Its SQL is the list of fields, e.g. [Orders].[CustomerID], [Orders].[EmployeeID].
	/// </summary>
	[Serializable]
	public class GroupByCollection : IGroupByCollection
	{
		#region Class Member Declarations
		private readonly List<IEntityFieldCore> _fields;
		private IPredicateExpression _havingClause;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public GroupByCollection()
		{
			_fields = new List<IEntityFieldCore>();
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldToAdd">The first field to group on.</param>
		public GroupByCollection(IEntityFieldCore fieldToAdd) : this()
		{
			this.Add(fieldToAdd);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the field specified.
		/// </summary>
		/// <param name="fieldToAdd">The field to add.</param>
		/// <returns>the index of the field</returns>
		public int Add(IEntityFieldCore fieldToAdd)
		{
			ArgumentVerifier.CantBeNull(fieldToAdd, "fieldToAdd");
			_fields.Add(fieldToAdd);
			return _fields.Count - 1;
		}


		/// <summary>
		/// Adds the fields specified, in order.
		/// </summary>
		/// <param name="fieldsToAdd">The fields to add.</param>
		public void AddRange(IEnumerable<IEntityFieldCore> fieldsToAdd)
		{
			foreach(var field in fieldsToAdd)
			{
				this.Add(field);
			}
		}


		/// <summary>
		/// Creates the SQL of the fields to group on, separated by commas. A field with an expression is emitted as the expression; aggregate
		/// functions aren't applied.
		/// </summary>
		/// <returns>the SQL text</returns>
		/// <exception cref="InvalidOperationException">if no DatabaseSpecificCreator is set</exception>
		public string ToQueryText()
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			QueryFragments fragments = new QueryFragments(", ", _fields.Count);
			foreach(IEntityFieldCore field in _fields)
			{
				fragments.AddFragment(QueryApiHelper.FieldToQueryText(field, null, string.Empty, _creator, false, _parameters));
			}
			return fragments.ToString();
		}


		/// <summary>
		/// Gets the enumerator over the fields.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<IEntityFieldCore> GetEnumerator()
		{
			return _fields.GetEnumerator();
		}


		/// <summary>
		/// Gets the enumerator over the fields.
		/// </summary>
		/// <returns>the enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the number of fields.
		/// </summary>
		public int Count
		{
			get { return _fields.Count; }
		}

		/// <summary>
		/// Gets the field at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		public IEntityFieldCore this[int index]
		{
			get { return _fields[index]; }
		}

		/// <summary>
		/// Gets or sets the having clause. Null if none.
		/// </summary>
		public IPredicateExpression HavingClause
		{
			get { return _havingClause; }
			set { _havingClause = value; }
		}

		/// <summary>
		/// Gets or sets the database specific creator to render the SQL with.
		/// </summary>
		public IDbSpecificCreator DatabaseSpecificCreator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		/// <summary>
		/// Gets the parameters created by the last ToQueryText call.
		/// </summary>
		public List<DbParameter> Parameters
		{
			get { return _parameters ?? (_parameters = new List<DbParameter>()); }
		}
		#endregion
	}
}
