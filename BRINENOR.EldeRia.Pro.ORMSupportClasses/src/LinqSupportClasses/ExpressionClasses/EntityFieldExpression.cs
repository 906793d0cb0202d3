using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which stands for a field of the runtime (an entity field, or a field of a derived table) read from the set with the alias specified.
	/// </summary>
	public class EntityFieldExpression : CommonExpression, IRelationPropagator
	{
		/// <summary>CTor, for a field of the type of its values</summary>
		/// <param name="fieldObject">The field.</param>
		/// <param name="aliasOfContainingSet">The alias of the set the field is read from.</param>
		public EntityFieldExpression(IEntityFieldCore fieldObject, SetAlias aliasOfContainingSet) : this(fieldObject, fieldObject.DataType, aliasOfContainingSet)
		{
		}

		/// <summary>CTor</summary>
		/// <param name="fieldObject">The field.</param>
		/// <param name="typeOfField">The .NET type of the value of the field in the LINQ tree.</param>
		/// <param name="aliasOfContainingSet">The alias of the set the field is read from.</param>
		public EntityFieldExpression(IEntityFieldCore fieldObject, Type typeOfField, SetAlias aliasOfContainingSet)
			: base((ExpressionType)EldeRiaProExpressionType.EntityField, typeOfField)
		{
			this.FieldObject = fieldObject;
			this.AliasOfContainingSet = aliasOfContainingSet;
			this.RelationsToUse = new RelationCollection();
		}

		/// <summary>Gets the field, with the alias of the set it's read from as object alias (if that set has an alias).</summary>
		/// <returns>the field</returns>
		public IEntityFieldCore GetFieldObjectWithProperObjectAlias()
		{
			if((this.AliasOfContainingSet != null) && !this.AliasOfContainingSet.IsEmpty)
			{
				this.FieldObject.ObjectAlias = this.AliasOfContainingSet.AliasString;
			}
			return this.FieldObject;
		}

		/// <summary>Called when the visitor visits this element: a field holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("EntityField({0}.{1})", this.AliasOfContainingSet == null ? string.Empty : this.AliasOfContainingSet.AliasString, this.FieldObject.Name);
		}

		#region Class Property Declarations
		/// <summary>Gets the field.</summary>
		public IEntityFieldCore FieldObject { get; private set; }
		/// <summary>Gets the alias of the set the field is read from.</summary>
		public SetAlias AliasOfContainingSet { get; set; }
		/// <summary>Gets the relations needed to reach the set the field is read from.</summary>
		public IRelationCollection RelationsToUse { get; private set; }
		#endregion
	}
}
