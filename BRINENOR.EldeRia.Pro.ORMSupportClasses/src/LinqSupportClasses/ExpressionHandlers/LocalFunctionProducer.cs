using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Handler which gathers the elements of a handled projection the database produces (field and expression nodes), each with the name of the
	/// value it becomes: the member of the projected type it fills, or else the alias (or name) of the field.
	/// </summary>
	public class LocalFunctionProducer : GenericExpressionHandler
	{
		#region Class Member Declarations
		private string _currentMemberName;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="functionMappings">The function mappings.</param>
		public LocalFunctionProducer(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator, MappingTracker trackedMappings,
									 FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
			this.GatheredElementToParameterName = new Dictionary<Expression, string>();
		}

		/// <summary>Visits the arguments of a construction, each under the name of the member it fills.</summary>
		protected override Expression VisitNewExpression(NewExpression expressionToHandle)
		{
			for(int i = 0; i < expressionToHandle.Arguments.Count; i++)
			{
				this.VisitNamed(expressionToHandle.Arguments[i], expressionToHandle.Members == null ? null : expressionToHandle.Members[i].Name);
			}
			return expressionToHandle;
		}

		/// <summary>Visits the value of a member binding under the name of the member.</summary>
		protected override MemberBinding VisitMemberBinding(MemberBinding bindingToHandle)
		{
			var assignment = bindingToHandle as MemberAssignment;
			if(assignment != null)
			{
				this.VisitNamed(assignment.Expression, assignment.Member.Name);
			}
			return bindingToHandle;
		}

		/// <summary>Gathers the field and expression nodes.</summary>
		protected override Expression VisitUnknownExpression(Expression expressionToHandle)
		{
			switch(expressionToHandle.NodeType.GetEldeRiaProExpressionType())
			{
				case EldeRiaProExpressionType.EntityField:
					var field = ((EntityFieldExpression)expressionToHandle).FieldObject;
					this.Gather(expressionToHandle, string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias);
					return expressionToHandle;
				case EldeRiaProExpressionType.EldeRiaProExpression:
					this.Gather(expressionToHandle, this.FrameworkElementCreator.CreateNewArtificialFieldName());
					return expressionToHandle;
				default:
					return base.VisitUnknownExpression(expressionToHandle);
			}
		}

		/// <summary>Visits the expression specified under the member name specified.</summary>
		private void VisitNamed(Expression toVisit, string memberName)
		{
			var saved = _currentMemberName;
			_currentMemberName = memberName;
			this.VisitExpression(toVisit);
			_currentMemberName = saved;
		}

		/// <summary>Gathers the element specified under the current member name, or else the name specified.</summary>
		private void Gather(Expression element, string nameIfNoMember)
		{
			if(!this.GatheredElementToParameterName.ContainsKey(element))
			{
				this.GatheredElementToParameterName.Add(element, string.IsNullOrEmpty(_currentMemberName) ? nameIfNoMember : _currentMemberName);
			}
		}

		#region Class Property Declarations
		/// <summary>Gets the gathered elements, each with the name of the value it becomes.</summary>
		public Dictionary<Expression, string> GatheredElementToParameterName { get; private set; }
		#endregion
	}
}
