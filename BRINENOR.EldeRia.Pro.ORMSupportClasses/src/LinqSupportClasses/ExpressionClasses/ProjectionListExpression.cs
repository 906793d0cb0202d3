using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// The list of elements a projection selects, in order, each under a name: the fields of the runtime (entity fields, expression fields) the
	/// handled parts of a projection are made into.
	/// </summary>
	public class ProjectionListExpression : CommonExpression
	{
		/// <summary>CTor</summary>
		/// <param name="typeOfProjection">The type the projection produces.</param>
		public ProjectionListExpression(Type typeOfProjection) : base((ExpressionType)EldeRiaProExpressionType.ProjectionList, typeOfProjection)
		{
			this.ListElements = new List<object>();
			this.ElementsPerName = new Dictionary<string, object>();
		}

		/// <summary>Adds the element specified under the name specified.</summary>
		/// <param name="name">The name of the element (the member of the projected type it fills), can be empty.</param>
		/// <param name="element">The element.</param>
		public void AddElement(string name, object element)
		{
			this.ListElements.Add(element);
			if(!string.IsNullOrEmpty(name))
			{
				this.ElementsPerName[name] = element;
			}
		}

		/// <summary>Called when the visitor visits this element: a projection list holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		#region Class Property Declarations
		/// <summary>Gets the elements, in the order of the projection.</summary>
		public List<object> ListElements { get; private set; }
		/// <summary>Gets the elements per name.</summary>
		public Dictionary<string, object> ElementsPerName { get; private set; }
		#endregion
	}
}
