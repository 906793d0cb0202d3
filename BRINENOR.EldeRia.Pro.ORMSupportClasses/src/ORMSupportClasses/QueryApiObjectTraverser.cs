using System;
using System.Collections.Generic;
using System.Collections;
#if CF || SILVERLIGHT
using BRINENOR.EldeRia.Pro.ORMSupportClasses.CF;
#else
#endif


namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class to traverse elements of a query api componenent, in an object graph sense. Known are things like: Predicates (expressions), RelationCollections (relations), Expression objects (Arithmic expressions), Fields,
	/// SortExpressions and GroupByCollection. When a call to traverse results in finding a sub-component for which there is no known way of traversing it, it's deconstructed to the basic parts of the object graph, e.g.: a known collection will have
	/// all its base objects traversed, etc. This avoids that the object graph has to be traversed by down-casting accross the class hierarchy. Note that this class doesn't remain stateless when you derive from it (in C#), e.g. deriving classes can
	/// set different traverse options and do the actual traverse, then use the new options set, traverse again, making it also more performant in the case you've different traverse options for subpaths still.
	/// </summary>
	public class QueryApiObjectTraverser
	{
		private bool _traverseSetPredicateInnerSetElements;

		#region Virtual Methods

		/// <summary>
		/// CTor
		/// </summary>
		public QueryApiObjectTraverser()
		{
			// by default we inspect the inner set' elements of a NOT IN sub-query into the predicate. This because all instances define scenario's where this is desirable.
            // for some scenario's this isn't desirable though, so we have made it switchable. For blanket backward compatibility, the default is to follow the inner set for non-SELECT elements.
			_traverseSetPredicateInnerSetElements = true;
		}


		/// <summary>
		/// Traverses the specified element
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(object objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
            if(objectToTraverse is IEntityFieldCore)
            {
                Traverse((IEntityFieldCore)objectToTraverse);
            }
            else if(objectToTraverse is IPredicate)
            {
				Traverse((IPredicate)objectToTraverse);
			}
            else if(objectToTraverse is DerivedTableDefinition)
            {
				Traverse((DerivedTableDefinition)objectToTraverse);
			}
			else if(objectToTraverse is RelationCollection)
            {
				Traverse((IRelationCollection)objectToTraverse);
			}
			else if(objectToTraverse is IExpression)
            {
				Traverse((IExpression)objectToTraverse);
			}
			else if(objectToTraverse is SortExpression)
            {
				Traverse((ISortExpression)objectToTraverse);
			}
			else if(objectToTraverse is GroupByCollection)
            {
				Traverse((IGroupByCollection)objectToTraverse);
			}
			else if(objectToTraverse is IRelationPredicateBucket)
            {
				IRelationPredicateBucket bucket = (IRelationPredicateBucket)objectToTraverse;
				Traverse((IPredicate)bucket.PredicateExpression);
				Traverse(bucket.Relations);
			}
			else if(objectToTraverse is System.Collections.IEnumerable)
			{
                System.Collections.IEnumerable toTraverse = (System.Collections.IEnumerable)objectToTraverse;
                foreach(object o in toTraverse)
                {
                    Traverse(o);
                }
            }
        }


		/// <summary>
		/// Recursable function which assumes this is a fresh traverse. It will traverse the object graph starting from the predicate definition. It will inspect this node and
		/// traverse all underlying nodes.
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(DerivedTableDefinition objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Traverse((IPredicate)objectToTraverse.Filter);
			Traverse(objectToTraverse.GroupBy);
			Traverse(objectToTraverse.Relations);
			Traverse(objectToTraverse.Sorter);

			var fields = objectToTraverse.GetFieldsAsArray();
			foreach(var f in fields)
			{
				Traverse(f);
			}
		}

		

        /// <summary>
		/// Virtual function to traverse a given field
		/// </summary>
		/// <param name="field">the field to traverse</param>
		public virtual void Traverse(IEntityFieldCore field)
		{
			if(field == null)
			{
				return;
			}
			Traverse(field.ExpressionToApply);
		}


		/// <summary>
		/// Recursable function which assumes this is a fresh traverse. It will traverse the object graph starting from the predicate definition. It will inspect this node and
		/// traverse all underlying nodes.
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(IPredicate objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			if(objectToTraverse.InstanceType == (int)PredicateType.PredicateExpression)
			{
				IPredicateExpression expression = (IPredicateExpression)objectToTraverse;
				foreach(IPredicateExpressionElement element in expression)
				{
					if((element.Type != PredicateExpressionElementType.Operator) && (element.Type != PredicateExpressionElementType.Empty))
					{
						Traverse((IPredicate)element.Contents);
					}
				}
			}
			else
			{
				TraversePredicate(objectToTraverse);
			}
		}


		/// <summary>
		/// Traverses the contents of the passed in IPredicate. If it's a single predicate it inspects the Predicate's fields, if it's a container predicate, the underlying
		/// predicate structure is traversed recursively. 
		///</summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void TraversePredicate(IPredicate objectToTraverse) 
		{
			if(objectToTraverse == null)
			{
				return;
			}
			List<object> elements;
			FieldCompareSetPredicate setPredicate = objectToTraverse as FieldCompareSetPredicate;
			if(setPredicate != null && !_traverseSetPredicateInnerSetElements)
			{
				// traverse only the inner field
				elements = new List<object> { setPredicate.FieldCore };
			}
			else
			{
				// predicate: get all frameworks elements inside the predicate, can be a regular IEntityField, however it can also be a derived IEntityField (derived from IEntityField), 
				// which has some more data/state.
				elements = objectToTraverse.GetFrameworkElementsInPredicate();
			}
			foreach(var element in elements)
			{
				var field = element as IEntityFieldCore;
				if(field == null)
				{
					Traverse(element);
				}
				else
				{
					TraversePredicateField(field, objectToTraverse.ObjectAlias);
				}
			}
		}


		/// <summary>
		/// Traverses the specified field which is part of a predicate. This method is virtual to allow derived classes to give the fields presented here another alias than the alias
		/// presented as ObjectAlias in the predicate, see also remarks on aliasing in the EldeRia Pro reference. 
		/// </summary>
		/// <param name="field">The field to travere</param>
		/// <param name="objectAlias">The object alias to which the field belongs as specified under the ObjectAlias property of the container predicate</param>
		public virtual void TraversePredicateField(IEntityFieldCore field, string objectAlias)
		{
			if(field == null)
			{
				return;
			}
			Traverse(field);
		}


		/// <summary>
		/// Recursable function which assumes this is a fresh traverse. It will traverse the object graph starting from the relations definition. It will inspect this node and
		/// traverse all underlying nodes.
		/// </summary>
		/// <param name="objectToTraverse">the RelationCollection to traverse</param>
		public virtual void Traverse(IRelationCollection objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			for(int i=0; i<objectToTraverse.Count; i++)
			{
				IRelation relationObject = objectToTraverse[i];

				// first check if it is an entity relation. If not, it can be a dynamic relation, which is handled
				// inside the if statement.
				IEntityRelation entityRelation = relationObject as IEntityRelation;
				if(entityRelation == null)
				{
					// not an entity relation, check whether it's a dynamic relation
					IDynamicRelation theRelation = relationObject as IDynamicRelation;
					if(theRelation != null)
					{
						if(theRelation.LeftOperandIsDerivedTable)
						{
							Traverse((DerivedTableDefinition)theRelation.LeftOperand);
						}
						else
						{
							Traverse((IEntityFieldCore)theRelation.LeftOperand);
							if(theRelation.LeftOperandInheritanceInfo != null)
							{
								Traverse(theRelation.LeftOperandInheritanceInfo.RelationsToHierarchyRoot);
							}
						}
						if(theRelation.RightOperand != null)
						{
							if(theRelation.RightOperandIsDerivedTable)
							{
								Traverse((DerivedTableDefinition)theRelation.RightOperand);
							}
							else
							{
								Traverse((IEntityFieldCore)theRelation.RightOperand);
								if(theRelation.RightOperandInheritanceInfo != null)
								{
									Traverse(theRelation.RightOperandInheritanceInfo.RelationsToHierarchyRoot);
								}
							}
						}
						Traverse(theRelation.OnClause);
					}
				}
				else
				{
					for(int i2 = 0; i2<entityRelation.AmountFields; i2++)
					{
						Traverse(entityRelation.GetPKEntityFieldCore(i2));
						Traverse(entityRelation.GetFKEntityFieldCore(i2));
						Traverse((IPredicate)((EntityRelation)entityRelation).GetCustomFilterForQuery());
					}
					// retrieve and add inheritance relation elements from 1-1 inheritance
					if(entityRelation.InheritanceInfoPkSideEntity != null)
					{
						Traverse(entityRelation.InheritanceInfoPkSideEntity.RelationsToHierarchyRoot);
					}
					if(entityRelation.InheritanceInfoFkSideEntity != null)
					{
						Traverse(entityRelation.InheritanceInfoFkSideEntity.RelationsToHierarchyRoot);
					}
				}
			}
		}


		/// <summary>
		/// Recursable function which assumes this is a fresh traverse. It will traverse the object graph starting from the expression definition. It will inspect this node and
		/// traverse all underlying nodes.
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(IExpression objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}

			if(objectToTraverse.LeftOperand != null)
			{
				TraverseExpressionOperand(objectToTraverse.LeftOperand);
				TraverseExpressionOperand(objectToTraverse.RightOperand);
			}
		}


		/// <summary>
		/// Traverses the specified operand, if it's not null
		/// </summary>
		/// <param name="operand">the operand to traverse</param>
		public virtual void TraverseExpressionOperand(IExpressionElement operand)
		{
			if(operand == null)
			{
				return;
			}
			switch(operand.Type)
			{
				case ExpressionElementType.Expression:
					Traverse((IExpression)operand.Contents);
					break;
				case ExpressionElementType.Field:
					IExpressionFieldElement fieldElement = (IExpressionFieldElement)operand;
					Traverse((IEntityFieldCore)fieldElement.Contents);
					break;
				case ExpressionElementType.FunctionCall:
					Traverse((IDbFunctionCall)operand.Contents);
					break;
				case ExpressionElementType.ScalarQuery:
					Traverse((IScalarQueryExpression)operand.Contents);
					break;
				case ExpressionElementType.Predicate:
					Traverse(((PredicateWrapper)operand.Contents).WrappedPredicate);
					break;
			}
		}


		/// <summary>
		/// Traverses the specified scalar query expression
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(IScalarQueryExpression objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Traverse(objectToTraverse.SelectField);
			Traverse((IPredicate)objectToTraverse.FilterToUse);
			Traverse(objectToTraverse.RelationsToUse);
			Traverse(objectToTraverse.SorterToUse);
			Traverse(objectToTraverse.GroupByClause);
		}


		/// <summary>
		/// Traverses the specified function call expression
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(IDbFunctionCall objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			for(int i = 0; i<objectToTraverse.FunctionParameters.Length; i++)
			{
				IExpression expressionToInspect = objectToTraverse.FunctionParameters[i] as IExpression;
				if(expressionToInspect != null)
				{
					Traverse(expressionToInspect);
				}
				else
				{
					IEntityFieldCore fieldToInspect = objectToTraverse.FunctionParameters[i] as IEntityFieldCore;
					if(fieldToInspect != null)
					{
						Traverse(fieldToInspect);
					}
				}
			}
		}


		/// <summary>
		/// Traverses the specified sort expression
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
		public virtual void Traverse(ISortExpression objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			for(int i = 0; i<objectToTraverse.Count; i++)
			{
				Traverse(objectToTraverse[i].FieldToSortCore);
			}
		}


        /// <summary>
		/// Traverses the specified group by collection
		/// </summary>
		/// <param name="objectToTraverse">the element to traverse</param>
        public virtual void Traverse(IGroupByCollection objectToTraverse) 
        {
            if(objectToTraverse == null)
            {
                return;
            }
            for(int i=0;i<objectToTraverse.Count;i++)
            {
                Traverse(objectToTraverse[i]);
            }
        }
		#endregion 

		#region Class Property Declarations
		/// <summary>
		///  gets the bool indicating if a set predicate inside a predicate should be traversed one level into its set, or not. If not, a query api object traverser will not take over the values inside the
		/// set. This can be useful if there are different contexts in which values for a single field are specified, e.g. in case of select queries, update, delete queries etc.
		/// </summary>
		protected bool TraverseSetPredicateInnerSetElements
		{
			get { return _traverseSetPredicateInnerSetElements; }
			set { _traverseSetPredicateInnerSetElements = value; }
		}
		#endregion
	}
}
