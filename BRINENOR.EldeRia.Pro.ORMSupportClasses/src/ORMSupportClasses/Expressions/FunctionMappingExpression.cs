using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Call of a .NET method (defining type, method name, number of parameters) in a query, e.g. Math.Abs or String.Compare. The SQL is the pattern of
	/// the function mapping for that method in the engine's FunctionMappingStore, which is set by ResolveMapping before the query is rendered; {0},
	/// {1}, ... in it are replaced with the SQL of the parameters.
	/// </summary>
	[Serializable]
	public class FunctionMappingExpression : IExpression
	{
		#region Class Member Declarations
		private readonly Type _definingType;
		private readonly string _methodName;
		private readonly int _numberOfParameters;
		private readonly object[] _mappingParameters;
		private FunctionMapping _mapping;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="definingType">The type which defines the method.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="numberOfParameters">The number of input parameters of the method, as the function mapping is keyed on.</param>
		/// <param name="mappingParameters">The parameters: fields, expressions, predicates or values. {0} in the pattern is the first.</param>
		public FunctionMappingExpression(Type definingType, string methodName, int numberOfParameters, object[] mappingParameters)
		{
			ArgumentVerifier.CantBeNull(definingType, "definingType");
			ArgumentVerifier.CantBeNullOrEmpty(methodName, "methodName");
			_definingType = definingType;
			_methodName = methodName;
			_numberOfParameters = numberOfParameters;
			_mappingParameters = mappingParameters ?? new object[0];
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Looks up the function mapping of this call in the store specified.
		/// </summary>
		/// <param name="mappings">The function mappings of the engine which renders the query.</param>
		/// <exception cref="ORMQueryConstructionException">if the store has no mapping for this call</exception>
		public void ResolveMapping(FunctionMappingStore mappings)
		{
			FunctionMapping mapping = (mappings == null) ? null : mappings.GetFunctionMapping(_definingType, _methodName, _numberOfParameters);
			if(mapping == null)
			{
				throw new ORMQueryConstructionException(string.Format("No function mapping found for the method '{0}.{1}' with {2} parameter(s).",
																	  _definingType.FullName, _methodName, _numberOfParameters));
			}
			_mapping = mapping;
		}


		/// <summary>
		/// Returns this call as a value usable in a projection or as a boolean operand: a call which results in a boolean condition is wrapped in
		/// CASE WHEN condition THEN 1 ELSE 0 END (the mapping 'BooleanInProjectionWrapper'); other calls are returned as they are.
		/// </summary>
		/// <returns>the expression to use as a value</returns>
		public FunctionMappingExpression AsBooleanValue()
		{
			if(!this.ResultsInBooleanValue)
			{
				return this;
			}
			return new FunctionMappingExpression(typeof(object), "BooleanInProjectionWrapper", 1, new object[] { this });
		}


		/// <summary>
		/// Creates the SQL of the call.
		/// </summary>
		/// <returns>the SQL text</returns>
		public string ToQueryText()
		{
			return this.ToQueryText(false);
		}


		/// <summary>
		/// Creates the SQL of the call: the pattern of the mapping, with the parameters' SQL filled in. Values become parameters.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> fields are emitted with their aggregate function.</param>
		/// <returns>the SQL text</returns>
		/// <exception cref="ORMQueryConstructionException">if the mapping hasn't been resolved</exception>
		public string ToQueryText(bool inHavingClause)
		{
			QueryApiHelper.CheckCreator(_creator);
			if(_mapping == null)
			{
				throw new ORMQueryConstructionException(string.Format("The function mapping of '{0}.{1}' hasn't been resolved: the query wasn't prepared for execution.",
																	  _definingType.FullName, _methodName));
			}
			this.Parameters.Clear();
			string[] parameterTexts = new string[_mappingParameters.Length];
			for(int i = 0; i < _mappingParameters.Length; i++)
			{
				object parameter = _mappingParameters[i];
				if(parameter == null)
				{
					parameterTexts[i] = "NULL";
					continue;
				}
				parameterTexts[i] = Expression.OperandToQueryText(Expression.CreateElement(parameter), null, _creator, inHavingClause, _parameters);
			}
			return string.Format(_mapping.Pattern, parameterTexts);
		}


		/// <summary>
		/// Writes this call as an Expression element of type FunctionMapping, with the method and the parameters.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Expression");
			writer.WriteAttributeString("Type", "FunctionMapping");
			writer.WriteAttributeString("DefiningType", _definingType.AssemblyQualifiedName);
			writer.WriteAttributeString("MethodName", _methodName);
			writer.WriteAttributeString("NumberOfParameters", XmlConvert.ToString(_numberOfParameters));
			foreach(object parameter in _mappingParameters)
			{
				writer.WriteStartElement("Parameter");
				IExpressionElement element = Expression.CreateElement(parameter);
				if(element != null)
				{
					element.WriteXml(writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Returns the method this call maps, e.g. System.Math.Abs(1 parameter).
		/// </summary>
		/// <returns>the readable form of this call</returns>
		public override string ToString()
		{
			return string.Format("{0}.{1}({2} parameter(s))", _definingType.FullName, _methodName, _numberOfParameters);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the parameters of the call.
		/// </summary>
		public ICollection MappingParameters
		{
			get { return _mappingParameters; }
		}

		/// <summary>
		/// Gets a value indicating whether this call results in a boolean condition rather than a value (a negation of a boolean, NOT (x=1)), so it has
		/// to be converted with AsBooleanValue to be used as a value.
		/// </summary>
		public bool ResultsInBooleanValue
		{
			get { return (_definingType == typeof(bool)) && (_methodName == "Negate"); }
		}

		/// <summary>
		/// Gets the type which defines the mapped method.
		/// </summary>
		public Type DefiningType
		{
			get { return _definingType; }
		}

		/// <summary>
		/// Gets the name of the mapped method.
		/// </summary>
		public string MethodName
		{
			get { return _methodName; }
		}

		/// <summary>
		/// Gets the left operand: null, a function call has parameters instead.
		/// </summary>
		public IExpressionElement LeftOperand
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the right operand: null.
		/// </summary>
		public IExpressionElement RightOperand
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the operator: None.
		/// </summary>
		public ExOp Operator
		{
			get { return ExOp.None; }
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
