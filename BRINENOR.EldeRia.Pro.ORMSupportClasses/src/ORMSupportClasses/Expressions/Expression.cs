using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Expression of one operand, or of two operands with an operator, e.g. Orders.Freight * 1.1. Operands are fields, values, expressions,
	/// function calls, scalar queries or predicates. The expression renders its SQL through the DatabaseSpecificCreator set; values become
	/// parameters.
	/// </summary>
	[Serializable]
	public class Expression : IExpression
	{
		#region Class Member Declarations
		private IExpressionElement _leftOperand, _rightOperand;
		private ExOp _operator;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor for an expression which is read from XML afterwards.
		/// </summary>
		public Expression()
		{
			_operator = ExOp.None;
		}


		/// <summary>
		/// CTor for a single operand expression with the field specified. The persistence info of a SelfServicing field is the field itself.
		/// </summary>
		/// <param name="field">The field.</param>
		public Expression(IEntityFieldCore field) : this(field, field as IFieldPersistenceInfo)
		{
		}


		/// <summary>
		/// CTor for a single operand expression with the field specified.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field.</param>
		public Expression(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo)
		{
			_leftOperand = new ExpressionFieldElement(ExpressionElementType.Field, field, persistenceInfo);
			_operator = ExOp.None;
		}


		/// <summary>
		/// CTor for an expression with two operands. An operand is a field (IEntityFieldCore), an expression / function call / scalar query
		/// (IExpression), a predicate (IPredicate) or any other value, which becomes a parameter.
		/// </summary>
		/// <param name="leftOperand">The left operand.</param>
		/// <param name="operatorToUse">The operator.</param>
		/// <param name="rightOperand">The right operand.</param>
		public Expression(object leftOperand, ExOp operatorToUse, object rightOperand)
		{
			_leftOperand = Expression.CreateElement(leftOperand);
			_operator = operatorToUse;
			_rightOperand = Expression.CreateElement(rightOperand);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this expression, using the DatabaseSpecificCreator set. Fields are emitted without their aggregate function.
		/// </summary>
		/// <returns>the SQL text</returns>
		public string ToQueryText()
		{
			return this.ToQueryText(false);
		}


		/// <summary>
		/// Creates the SQL of this expression, using the DatabaseSpecificCreator set. Parameters is filled with the parameters created.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> fields are emitted with their aggregate function.</param>
		/// <returns>the SQL text</returns>
		/// <exception cref="InvalidOperationException">if no DatabaseSpecificCreator is set</exception>
		public virtual string ToQueryText(bool inHavingClause)
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			if(_leftOperand == null)
			{
				return string.Empty;
			}
			IFieldPersistenceInfo leftInfo = Expression.GetPersistenceInfoOfFieldOperand(_leftOperand);
			IFieldPersistenceInfo rightInfo = Expression.GetPersistenceInfoOfFieldOperand(_rightOperand);
			string leftText = Expression.OperandToQueryText(_leftOperand, rightInfo, _creator, inHavingClause, _parameters);
			if((_rightOperand == null) || (_operator == ExOp.None))
			{
				return leftText;
			}
			string rightText = Expression.OperandToQueryText(_rightOperand, leftInfo, _creator, inHavingClause, _parameters);
			return string.Format("({0} {1} {2})", leftText, Expression.OperatorToText(_operator), rightText);
		}


		/// <summary>
		/// Writes this expression to the writer specified, as an Expression element.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Expression");
			writer.WriteAttributeString("Type", "Expression");
			writer.WriteAttributeString("Operator", ((int)_operator).ToString());
			if(_leftOperand != null)
			{
				writer.WriteStartElement("LeftOperand");
				_leftOperand.WriteXml(writer);
				writer.WriteEndElement();
			}
			if(_rightOperand != null)
			{
				writer.WriteStartElement("RightOperand");
				_rightOperand.WriteXml(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Creates an expression object from the Expression element the reader is on (or the first Expression element after it), as written
		/// by WriteXml of an expression, a function call or a predicate wrapper.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>the expression read, or null if there's no Expression element</returns>
		public static IExpression CreateInstanceFromXml(XmlReader reader)
		{
			using(XmlReader localReader = reader.GetSubtreeReader())
			{
				while(localReader.LocalName != "Expression")
				{
					if(!localReader.ReadNext())
					{
						return null;
					}
				}
				switch(localReader.GetAttribute("Type"))
				{
					case "DbFunctionCall":
						return DbFunctionCall.ReadFromXml(localReader);
					case "PredicateWrapper":
						throw new ORMGeneralOperationException("A predicate inside an expression can't be read from XML.");
				}
				Expression toReturn = new Expression();
				toReturn._operator = (ExOp)XmlConvert.ToInt32(localReader.GetAttribute("Operator") ?? "0");
				while(localReader.ReadNext())
				{
					switch(localReader.LocalName)
					{
						case "LeftOperand":
							toReturn._leftOperand = Expression.ReadElementFromXml(localReader);
							break;
						case "RightOperand":
							toReturn._rightOperand = Expression.ReadElementFromXml(localReader);
							break;
					}
				}
				return toReturn;
			}
		}


		/// <summary>
		/// Creates the expression element for the operand specified.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <returns>the element; null if the operand is null</returns>
		internal static IExpressionElement CreateElement(object operand)
		{
			if(operand == null)
			{
				return null;
			}
			IEntityFieldCore operandAsField = operand as IEntityFieldCore;
			if(operandAsField != null)
			{
				return new ExpressionFieldElement(ExpressionElementType.Field, operandAsField, operand as IFieldPersistenceInfo);
			}
			IPredicate operandAsPredicate = operand as IPredicate;
			if(operandAsPredicate != null)
			{
				return new ExpressionElement<IExpression>(ExpressionElementType.Predicate, new PredicateWrapper(operandAsPredicate));
			}
			if(operand is PredicateWrapper)
			{
				return new ExpressionElement<IExpression>(ExpressionElementType.Predicate, (IExpression)operand);
			}
			if(operand is IDbFunctionCall)
			{
				return new ExpressionElement<IExpression>(ExpressionElementType.FunctionCall, (IExpression)operand);
			}
			if(operand is IScalarQueryExpression)
			{
				return new ExpressionElement<IExpression>(ExpressionElementType.ScalarQuery, (IExpression)operand);
			}
			IExpression operandAsExpression = operand as IExpression;
			if(operandAsExpression != null)
			{
				return new ExpressionElement<IExpression>(ExpressionElementType.Expression, operandAsExpression);
			}
			return new ExpressionElement<object>(ExpressionElementType.Value, operand);
		}


		/// <summary>
		/// Creates the SQL of the operand specified. Values become parameters, typed after the persistence info of the other operand if that's a
		/// field; parameters created are added to the list specified.
		/// </summary>
		/// <param name="operand">The operand.</param>
		/// <param name="otherOperandInfo">The persistence info of the other operand if that's a field, otherwise null.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="inHavingClause">if set to <c>true</c> fields are emitted with their aggregate function.</param>
		/// <param name="parameters">The list to add the parameters created to.</param>
		/// <returns>the SQL text of the operand</returns>
		internal static string OperandToQueryText(IExpressionElement operand, IFieldPersistenceInfo otherOperandInfo, IDbSpecificCreator creator, bool inHavingClause,
												  List<DbParameter> parameters)
		{
			switch(operand.Type)
			{
				case ExpressionElementType.Field:
					IEntityFieldCore field = (IEntityFieldCore)operand.Contents;
					return creator.CreateFieldName(field, Expression.GetPersistenceInfoOfFieldOperand(operand), field.Name, field.ObjectAlias, inHavingClause, parameters);
				case ExpressionElementType.Value:
					DbParameter parameter = (otherOperandInfo == null) ? creator.CreateParameter(ParameterDirection.Input, operand.Contents)
																		: creator.CreateParameter(null, otherOperandInfo, ParameterDirection.Input, operand.Contents);
					parameters.Add(parameter);
					return parameter.ParameterName;
				default:
					IExpression expression = (IExpression)operand.Contents;
					return QueryApiHelper.ExpressionToQueryText(expression, creator, inHavingClause, parameters);
			}
		}


		/// <summary>
		/// Gets the persistence info of the operand if it's a field: the persistence info of the field element or, if not set, the field itself
		/// if it's a SelfServicing field.
		/// </summary>
		private static IFieldPersistenceInfo GetPersistenceInfoOfFieldOperand(IExpressionElement operand)
		{
			if((operand == null) || (operand.Type != ExpressionElementType.Field))
			{
				return null;
			}
			IExpressionFieldElement fieldElement = operand as IExpressionFieldElement;
			IFieldPersistenceInfo toReturn = (fieldElement == null) ? null : fieldElement.PersistenceInfo;
			return toReturn ?? (operand.Contents as IFieldPersistenceInfo);
		}


		/// <summary>
		/// Converts the operator specified to its SQL text.
		/// </summary>
		private static string OperatorToText(ExOp operatorToConvert)
		{
			switch(operatorToConvert)
			{
				case ExOp.Add:
					return "+";
				case ExOp.Sub:
					return "-";
				case ExOp.Mul:
					return "*";
				case ExOp.Div:
					return "/";
				case ExOp.Mod:
					return "%";
				case ExOp.Equal:
					return "=";
				case ExOp.GreaterEqual:
					return ">=";
				case ExOp.GreaterThan:
					return ">";
				case ExOp.LessEqual:
					return "<=";
				case ExOp.LesserThan:
					return "<";
				case ExOp.NotEqual:
					return "<>";
				case ExOp.And:
					return "AND";
				case ExOp.Or:
					return "OR";
				case ExOp.BitwiseAnd:
					return "&";
				case ExOp.BitwiseOr:
					return "|";
				case ExOp.BitwiseXor:
					return "^";
			}
			throw new ORMQueryConstructionException(string.Format("The operator '{0}' can't be used between two operands.", operatorToConvert));
		}


		/// <summary>
		/// Reads an operand element (LeftOperand / RightOperand) the reader is on.
		/// </summary>
		private static IExpressionElement ReadElementFromXml(XmlReader reader)
		{
			using(XmlReader operandReader = reader.GetSubtreeReader())
			{
				if(!operandReader.ReadNext())
				{
					return null;
				}
				ExpressionElementType elementType = (ExpressionElementType)XmlConvert.ToInt32(operandReader.GetAttribute("ElementType") ?? "0");
				IExpressionElement toReturn;
				switch(elementType)
				{
					case ExpressionElementType.Field:
						toReturn = new ExpressionFieldElement();
						break;
					case ExpressionElementType.Value:
						toReturn = new ExpressionElement<object>();
						break;
					default:
						toReturn = new ExpressionElement<IExpression>();
						break;
				}
				toReturn.ReadXml(operandReader);
				return toReturn;
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the left operand.
		/// </summary>
		public IExpressionElement LeftOperand
		{
			get { return _leftOperand; }
		}

		/// <summary>
		/// Gets the right operand. Null for a single operand expression.
		/// </summary>
		public IExpressionElement RightOperand
		{
			get { return _rightOperand; }
		}

		/// <summary>
		/// Gets the operator.
		/// </summary>
		public ExOp Operator
		{
			get { return _operator; }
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
