#region Class Included Files
using System.Data;

using System;
#endregion

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Class which implements the IDataValueProjector interface. This class is used as a datacontainer class: it stores information about the relation
	/// between a column of a resultset of a resultreader (it's index in the resultset) and the field index in a DataTable it should be projected into.
	/// </summary>
	[Serializable()]
	public class DataValueProjector : IDataValueProjector
	{
		#region Class Member Declarations
		private int _valueIndex;
		private bool _setUsingCTorHint;
		private Type _valueType;
		private readonly string _projectedResultName;
		private ProjectionValueProducerFunc _valueProducerFunc;
		private int[] _valueProducerFuncParameterIndices;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="projectedResultName">Name of the projected result.</param>
		/// <param name="valueIndex">index into the source array </param>
		public DataValueProjector(string projectedResultName, int valueIndex ) :
			this(projectedResultName, valueIndex, typeof(object), false, null, null)
		{
		}
		

		/// <summary>CTor</summary>
		/// <param name="projectedResultName">Name of the projected result.</param>
		/// <param name="valueIndex">index into the source array </param>
		/// <param name="valueType">type of the value to project</param>
		public DataValueProjector(string projectedResultName, int valueIndex, Type valueType ) :
				this(projectedResultName, valueIndex, valueType, false, null, null)
		{
		}

		/// <summary>CTor</summary>
		/// <param name="projectedResultName">Name of the projected result.</param>
		/// <param name="valueIndex">index into the source array </param>
		/// <param name="valueType">type of the value to project</param>
		/// <param name="setUsingCTorHint">if true, fieldtype can be initialized using a CTor hint, otherwise not</param>
		public DataValueProjector(string projectedResultName, int valueIndex, Type valueType, bool setUsingCTorHint ) :
			this(projectedResultName, valueIndex, valueType, setUsingCTorHint, null, null)
		{
		}


		/// <summary>CTor</summary>
		/// <param name="projectedResultName">Name of the projected result.</param>
		/// <param name="valueIndex">index into the source array </param>
		/// <param name="valueType">type of the value to project</param>
		/// <param name="setUsingCTorHint">if true, fieldtype can be initialized using a CTor hint, otherwise not</param>
		/// <param name="valueProducerFunc">The value producer function.</param>
		/// <param name="valueProducerFuncParameterIndices">The value producer func parameter indices.</param>
		public DataValueProjector(string projectedResultName, int valueIndex, Type valueType, bool setUsingCTorHint,
			ProjectionValueProducerFunc valueProducerFunc, int[] valueProducerFuncParameterIndices)
		{
			// Every shorter constructor chains here, defaulting to typeof(object), false, and no
			// producer function or indices.
			_valueIndex = valueIndex;
			_valueType = valueType;
			_projectedResultName = projectedResultName;
			_setUsingCTorHint = setUsingCTorHint;
			_valueProducerFunc = valueProducerFunc;
			_valueProducerFuncParameterIndices = valueProducerFuncParameterIndices;
		}

		/// <summary>
		/// Projects the value on the specified set of values, which represent a row in a datasource, or any other sources. Its implementation
		/// is based on the value index which is set in this instance.
		/// </summary>
		/// <param name="sourceValues">The source values to base the projected value.</param>
		/// <returns>
		/// The projected value object based on <i>sourceValues</i>.
		/// </returns>
		public object ProjectValue(object[] sourceValues)
		{
			// A null row is an error, but an empty row is not: it yields null before the index is
			// checked.
			if(sourceValues == null)
			{
				throw new ArgumentNullException("sourceValues");
			}
			if(sourceValues.Length <= 0)
			{
				return null;
			}

			object preliminaryProjectionResult = null;
			// if valueindex is within the array of values, otherwise return will return null.
			if ((_valueIndex < 0) || (_valueIndex >= sourceValues.Length))
			{
				// Negative or too-large indices yield null instead of throwing. This check also
				// applies when a producer function is set, so such projectors still need a
				// ValueIndex inside the row.
				return null;
			}

			if (this._valueProducerFunc == null)
			{
				// No conversion is done here; the raw row value goes to ValuePostProcess.
				preliminaryProjectionResult = sourceValues[_valueIndex];
			}
			else
			{
				// The function receives the whole row plus the parameter indices, which may be
				// null.
				preliminaryProjectionResult = _valueProducerFunc(sourceValues,
					this._valueProducerFuncParameterIndices);
			}
			// Both paths go through this hook, which subclasses override to convert the value.
			return this.ValuePostProcess(preliminaryProjectionResult, sourceValues);
		}


		/// <summary>
		/// Does a post process action on the passed in preliminaryProjectionResult, which is the result of the actual projection on sourceValues. In this
		/// base class class it will just return preliminaryProjectionResult.
		/// </summary>
		protected virtual object ValuePostProcess(object preliminaryProjectionResult, object[] sourceValues)
		{
			return preliminaryProjectionResult;
		}


		#region Class Property Declarations

		/// <summary>
		/// index into the source values array
		/// </summary>
		///	<remarks> 
		///	Run-time User Settable Property .
		///	
		///		Default: 0
		///		Min.Value: 0
		///		Max.Value: none
		///</remarks>
		public int ValueIndex
		{
			get { return _valueIndex;}
			// Any int is accepted despite the documented minimum; an out-of-range value later
			// makes ProjectValue return null.
			set { _valueIndex = value;}
		}

		/// <summary>Gets the name of the projected result.</summary>
		public string ProjectedResultName
		{
			// Set only by the constructor.
			get { return _projectedResultName; }
		}

		/// <summary>
		/// Type of the value to project
		/// </summary>
		///	<remarks> 
		///	Run-time User Settable Property .
		///	
		///		Default: object
		///</remarks>
		public Type ValueType
		{
			// ProjectValue doesn't read this type, so changing it doesn't change what gets
			// projected.
			get { return _valueType;}
			set { _valueType = value;}
		}

		/// <summary>
		/// if true, fieldtype can be initialized using a CTor hint, otherwise not
		/// </summary>
		///	<remarks> 
		///	Run-time User Settable Property .
		///	
		///		Default: false
		///</remarks>
		public bool SetUsingCTorHint
		{
			get { return _setUsingCTorHint;}
			set { _setUsingCTorHint = value;}
		}


		
		/// <summary>
		/// When filled, the the ProjectValue() call will call this function with the source values array and the indices
		/// specified instead of simply return the value at a certain index.
		/// </summary>
		///	<remarks> 
		///	Run-time User Settable Property .
		///	
		///		Default: NULL
		///</remarks>
		public ProjectionValueProducerFunc ValueProducerFunc
		{
			get { return this._valueProducerFunc;}
			// A non-null function takes precedence over the direct lookup at ValueIndex.
			set { this._valueProducerFunc = value;}
		}


		/// <summary>
		/// Gets / sets the value producer func parameter indices.
		/// </summary>
		///	<remarks> 
		///	Run-time User Settable Property .
		///	
		///		Default: NULL
		///</remarks>
		public int[] ValueProducerFuncParameterIndices
		{
			get { return _valueProducerFuncParameterIndices;}
			// Passed to the function as is; nothing here checks these indices against the row
			// length.
			set { _valueProducerFuncParameterIndices = value;}
		}

		#endregion
	}
}
