using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Call to a database function, e.g. GETDATE() or a user defined function, with fields, expressions and values as its parameters. If the
	/// function name contains {n} placeholders it's used as a pattern: the placeholders are replaced with the parameters.
	/// </summary>
	[Serializable]
	public class DbFunctionCall : IDbFunctionCall
	{
		#region Class Member Declarations
		private readonly string _catalogName, _schemaName, _functionName;
		private readonly object[] _functionParameters;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="functionName">Name of the function, or a pattern with {n} placeholders for the parameters, e.g. "DATEADD(day, {1}, {0})".</param>
		/// <param name="parameters">The parameters: fields, expressions or values. Can be null.</param>
		public DbFunctionCall(string functionName, object[] parameters) : this(string.Empty, string.Empty, functionName, parameters)
		{
		}


		/// <summary>
		/// CTor for a call to a user defined function in the catalog and schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog. Empty if none.</param>
		/// <param name="schemaName">Name of the schema. Empty if none.</param>
		/// <param name="functionName">Name of the function.</param>
		/// <param name="parameters">The parameters: fields, expressions or values. Can be null.</param>
		public DbFunctionCall(string catalogName, string schemaName, string functionName, object[] parameters)
		{
			if(string.IsNullOrEmpty(functionName))
			{
				throw new ArgumentException("functionName can't be empty", "functionName");
			}
			_catalogName = catalogName ?? string.Empty;
			_schemaName = schemaName ?? string.Empty;
			_functionName = functionName;
			_functionParameters = parameters ?? new object[0];
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of the function call, using the DatabaseSpecificCreator set.
		/// </summary>
		/// <returns>the SQL text</returns>
		public string ToQueryText()
		{
			return this.ToQueryText(false);
		}


		/// <summary>
		/// Creates the SQL of the function call, using the DatabaseSpecificCreator set. Values become parameters.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> fields are emitted with their aggregate function.</param>
		/// <returns>the SQL text</returns>
		public string ToQueryText(bool inHavingClause)
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			string[] parameterTexts = new string[_functionParameters.Length];
			for(int i = 0; i < _functionParameters.Length; i++)
			{
				object parameter = _functionParameters[i];
				if(parameter == null)
				{
					parameterTexts[i] = "NULL";
					continue;
				}
				IExpressionElement element = Expression.CreateElement(parameter);
				parameterTexts[i] = Expression.OperandToQueryText(element, null, _creator, inHavingClause, _parameters);
			}
			if(_functionName.Contains("{0}"))
			{
				return string.Format(_functionName, parameterTexts);
			}
			string nameToUse = _functionName;
			if((_catalogName.Length > 0) || (_schemaName.Length > 0))
			{
				nameToUse = _creator.CreateObjectName(_catalogName, _schemaName, _functionName);
			}
			return string.Format("{0}({1})", nameToUse, string.Join(", ", parameterTexts));
		}


		/// <summary>
		/// Writes this call as an Expression element of type DbFunctionCall, with the function's names and the parameters.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Expression");
			writer.WriteAttributeString("Type", "DbFunctionCall");
			writer.WriteAttributeString("CatalogName", _catalogName);
			writer.WriteAttributeString("SchemaName", _schemaName);
			writer.WriteAttributeString("FunctionName", _functionName);
			foreach(object parameter in _functionParameters)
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
		/// Reads a function call from the Expression element of type DbFunctionCall the reader is on.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>the function call read</returns>
		internal static DbFunctionCall ReadFromXml(XmlReader reader)
		{
			string catalogName = reader.GetAttribute("CatalogName");
			string schemaName = reader.GetAttribute("SchemaName");
			string functionName = reader.GetAttribute("FunctionName");
			List<object> parameters = new List<object>();
			while(reader.ReadNext())
			{
				if(reader.LocalName != "Parameter")
				{
					continue;
				}
				object parameter = null;
				using(XmlReader parameterReader = reader.GetSubtreeReader())
				{
					if(parameterReader.ReadNext())
					{
						bool isField = ((ExpressionElementType)XmlConvert.ToInt32(parameterReader.GetAttribute("ElementType") ?? "0") == ExpressionElementType.Field);
						IExpressionElement element = isField ? (IExpressionElement)new ExpressionFieldElement() : new ExpressionElement<object>();
						element.ReadXml(parameterReader);
						parameter = element.Contents;
					}
				}
				parameters.Add(parameter);
			}
			return new DbFunctionCall(catalogName, schemaName, functionName, parameters.ToArray());
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the parameters of the call.
		/// </summary>
		public object[] FunctionParameters
		{
			get { return _functionParameters; }
		}

		/// <summary>
		/// Gets the name of the function, or the pattern.
		/// </summary>
		public string FunctionName
		{
			get { return _functionName; }
		}

		/// <summary>
		/// Gets the catalog name of the function. Empty if none.
		/// </summary>
		public string CatalogName
		{
			get { return _catalogName; }
		}

		/// <summary>
		/// Gets the schema name of the function. Empty if none.
		/// </summary>
		public string SchemaName
		{
			get { return _schemaName; }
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
