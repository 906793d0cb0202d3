using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Class which represents the window specification part of the OVER() clause of a analytic function call. It contains the partition part, 
	/// sort elements part and the frame part (bounds). Supports both strongly typed expression building and textual expression building. 
	/// </summary>
	[Serializable]
	public class WindowSpecification
	{
		#region Class Member Declarations
		/// <summary>
		/// Partition, sort and frame are each optional. A null part is left out of the generated
		/// clause.
		/// </summary>
		private WindowPartition _partition;
		private ISortExpression _sortExpression;
		private WindowBounds _bounds;
		/// <summary>
		/// The parameter list and the creator are not serialized, so after deserialization both are
		/// null. ToQueryText and Parameters recreate the list, and the creator must be set again
		/// before generating text.
		/// </summary>
		[NonSerialized]
		private List<DbParameter> _parameters;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		#endregion
		

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public WindowSpecification() : this(null, null, null)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		public WindowSpecification(WindowPartition partition) : this(partition, null, null)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="sortExpression">The sorter.</param>
		public WindowSpecification(ISortExpression sortExpression) : this(null, sortExpression, null)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="partition">The partition.</param>
		/// <param name="sortExpression">The sorter.</param>
		public WindowSpecification(WindowPartition partition, ISortExpression sortExpression) : this(partition, sortExpression, null)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="sortExpression">The sorter.</param>
		/// <param name="bounds">The bounds.</param>
		public WindowSpecification(ISortExpression sortExpression, WindowBounds bounds) : this(null, sortExpression, bounds)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="partition">The partition.</param>
		/// <param name="sortExpression">The sorter.</param>
		/// <param name="bounds">The bounds.</param>
		public WindowSpecification(WindowPartition partition, ISortExpression sortExpression, WindowBounds bounds)
		{
			_partition = partition;
			_sortExpression = sortExpression;
			_bounds = bounds;
			_parameters = new List<DbParameter>();
		}
		#endregion


		/// <summary>
		/// Retains partition members for this window specification
		/// </summary>
		/// <param name="expressions">The expressions to partition over</param>
		/// <returns>this object to allow inline construction of Window specification</returns>
		public WindowSpecification PartitionBy(params object[] expressions)
		{
			// Replaces any earlier partition rather than adding to it.
			_partition = WindowPartition.By(expressions);
			return this;
		}


		/// <summary>
		/// Defines order clauses. 
		/// </summary>
		/// <param name="sortClauses">The sort clauses to sort on</param>
		/// <returns>this object to allow inline construction of sort specification</returns>
		public WindowSpecification OrderBy(params ISortClause[] sortClauses)
		{
			// Null or no clauses removes the sort, so no ORDER BY is written.
			if(sortClauses == null || sortClauses.Length == 0)
			{
				_sortExpression = null;
				return this;
			}
			// A new sorter is created each call, so earlier sort clauses are replaced, not
			// extended.
			_sortExpression = new SortExpression();
			foreach(ISortClause p in sortClauses)
			{
				_sortExpression.Add(p);
			}
			return this;
		}

		/// <summary>
		/// Defines order clauses. 
		/// </summary>
		/// <param name="sorter">The sort expression to use</param>
		/// <returns>this object to allow inline construction of sort specification</returns>
		public WindowSpecification OrderBy(ISortExpression sorter)
		{
			// An empty sorter is stored as null, so ToQueryText emits no ORDER BY for it.
			if(sorter == null || sorter.Count <= 0)
			{
				_sortExpression = null;
				return this;
			}
			_sortExpression = sorter;
			return this;
		}


		#region FrameByRows statements
		/// <summary>
		/// Frames the window by the given start bound over row range.
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRows(int startBound)
		{
			// Every FrameByRows and FrameByRange overload replaces the current bounds. Only the
			// last call takes effect, and a ROWS frame and a RANGE frame never coexist.
			_bounds = WindowBounds.Rows(startBound);
			return this;
		}

		/// <summary>
		/// Frames the window by the given start bound over row range.
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRows(FrameStartBound startBound)
		{
			_bounds = WindowBounds.Rows(startBound);
			return this;
		}

		/// <summary>
		/// Frames the window by the given start and end bound over row range.
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The row to end the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRows(FrameStartBound startBound, int endBound)
		{
			_bounds = WindowBounds.Rows(startBound, endBound);
			return this;
		}

		/// <summary>
		/// Frames the window by the given start and end bound over row range.
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The end bound.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRows(int startBound, FrameEndBound endBound)
		{
			_bounds = WindowBounds.Rows(startBound, endBound);
			return this;
		}

		/// <summary>
		/// Frames the window by the given start and end bound over row range.
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The row to end the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRows(int startBound, int endBound)
		{
			_bounds = WindowBounds.Rows(startBound, endBound);
			return this;
		}

		/// <summary>
		/// Frames the window by the given start and end bound over row range.
		/// </summary>
		/// <param name="startBound">The start bound.</param>
		/// <param name="endBound">The end bound.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRows(FrameStartBound startBound, FrameEndBound endBound)
		{
			_bounds = WindowBounds.Rows(startBound, endBound);
			return this;
		}
		#endregion 

		#region FrameByRange Statements
		/// <summary>
		/// Frames the window by the given start bound over range
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRange(FrameStartBound startBound)
		{
			// Replaces any earlier bounds, including a ROWS frame set before.
			_bounds = WindowBounds.Range(startBound);
			return this;
		}

		/// <summary>
		/// Frames the window by the given start bound over range
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRange(int startBound)
		{
			_bounds = WindowBounds.Range(startBound);
			return this;
		}


		/// <summary>
		/// Frames the window by the given start and end bound over range
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The row to end the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRange(FrameStartBound startBound, int endBound)
		{
			_bounds = WindowBounds.Range(startBound, endBound);
			return this;
		}


		/// <summary>
		/// Frames the window by the given start and end bound over range
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The row to end the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRange(int startBound, FrameEndBound endBound)
		{
			_bounds = WindowBounds.Range(startBound, endBound);
			return this;
		}


		/// <summary>
		/// Frames the window by the given start and end bound over range
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The row to end the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRange(FrameStartBound startBound, FrameEndBound endBound)
		{
			_bounds = WindowBounds.Range(startBound, endBound);
			return this;
		}


		/// <summary>
		/// Frames the window by the given start and end bound over range
		/// </summary>
		/// <param name="startBound">The row to start the frame at.</param>
		/// <param name="endBound">The row to end the frame at.</param>
		/// <returns>this object to allow inline construction of frame</returns>
		public WindowSpecification FrameByRange(int startBound, int endBound)
		{
			_bounds = WindowBounds.Range(startBound, endBound);
			return this;
		}
		#endregion



		/// <summary>
		/// Creates query text for this specification using the IDbSpecificCreator assigned to this object.
		/// </summary>
		/// <returns>the query text</returns>
		public virtual string ToQueryText()
		{
			// Without a creator no database-specific text can be written, so this fails early
			// instead of producing partial text.
			if(_creator == null)
			{
				throw new InvalidOperationException("DatabaseSpecificCreator object not set. Cannot create query part.");
			}

			// Reset the list on every call so that repeated generation does not pile up duplicate
			// parameters from earlier runs.
			if(_parameters == null)
			{
				_parameters = new List<DbParameter>();
			}
			else
			{
				_parameters.Clear();
			}
			// Three outer fragments are added: the opening " OVER(", the inner group and the
			// closing parenthesis.
			QueryFragments qf = new QueryFragments(string.Empty, 3);
			qf.AddFragment(" OVER(");
			// Partition, ORDER BY keyword, sort text and frame are separate fragments in this
			// group, joined by single spaces inside the parentheses.
			QueryFragments windowSpecVars = qf.AddDelimitedQueryFragments(" ");
			if(_partition != null)
			{
				// partition: PARTITION BY statement
				_partition.DatabaseSpecificCreator = this._creator;
				_partition.ToQueryFragments(windowSpecVars);
				_partition.DatabaseSpecificCreator = null;
				// Parameters are read only after ToQueryFragments, because that call is what
				// produces them.
				_parameters.AddRange(_partition.Parameters);
			}

			// The constructors accept an empty sorter, unlike OrderBy, which turns an empty one
			// into null. An empty sorter must not produce a bare ORDER BY.
			if(_sortExpression != null && _sortExpression.Count > 0)
			{
				// order by clauses
				_sortExpression.DatabaseSpecificCreator = this._creator;
				windowSpecVars.AddFragment("ORDER BY");
				windowSpecVars.AddFragment(_sortExpression.ToQueryText());
				// The sorter's parameters are read after its ToQueryText call for the same reason.
				// The creator is cleared only after that.
				_parameters.AddRange(_sortExpression.Parameters);
				_sortExpression.DatabaseSpecificCreator = null;
			}
			if(_bounds != null)
			{
				// frame specifications
				windowSpecVars.AddFragment(_bounds.ToQueryText());
			}
			qf.AddFragment(")");
			return qf.ToString();
		}



		#region Class Property Declarations
		internal WindowPartition Partition
		{
			get { return _partition; }
		}

		internal ISortExpression Sorter
		{
			get { return _sortExpression; }
		}

		/// <summary>
		/// gets / sets the IDbSpecificCreator this object is bound to
		/// </summary>
		public IDbSpecificCreator DatabaseSpecificCreator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		/// <summary>
		/// Gets the parameters found while creating query fragments
		/// </summary>
		public List<DbParameter> Parameters
		{
			get
			{
				// Creates the list lazily, because a deserialized instance does not run the
				// constructor and this field is not serialized.
				return _parameters ?? (_parameters = new List<DbParameter>());
			}
		}
		#endregion 
	}
}
