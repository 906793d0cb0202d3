using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Projection of a query whose rows are values: the fields (query elements) the database returns per row, a value projector per field and the
	/// lambda which makes the object of a row from its values; nested queries fill collections inside those objects.
	/// </summary>
	public class ValueListProjectionDefinition : ProjectionDefinition
	{
		#region Class Member Declarations
		private readonly List<IEntityFieldCore> _queryElements;
		private readonly List<DataValueProjector> _dataValueProjectors;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="destinationType">The type of the objects made of the rows.</param>
		/// <param name="isSingleValueList">if set to <c>true</c> each row is a single value.</param>
		public ValueListProjectionDefinition(Type destinationType, bool isSingleValueList)
		{
			this.InitClass(ProjectionType.ValueListProjection);
			this.DestinationType = destinationType;
			this.IsSingleValueList = isSingleValueList;
			_queryElements = new List<IEntityFieldCore>();
			_dataValueProjectors = new List<DataValueProjector>();
			this.PreProjectionDataBuckets = new List<EntityPreProjectionData>();
			this.NestedQueries = new List<NestedQuerySpecification>();
		}

		/// <summary>Adds the field specified to the query elements, with a value projector for it.</summary>
		/// <param name="toAdd">The field.</param>
		/// <returns>the index of the field in a row</returns>
		public int AddFieldToProjection(IEntityFieldCore toAdd)
		{
			int index = _queryElements.Count;
			_queryElements.Add(toAdd);
			_dataValueProjectors.Add(new DataValueProjector(string.IsNullOrEmpty(toAdd.Alias) ? toAdd.Name : toAdd.Alias, index, toAdd.DataType));
			return index;
		}

		/// <summary>Adds the fields of the projection list specified to this projection, in order.</summary>
		/// <param name="toAdd">The projection list.</param>
		/// <param name="frameworkElementCreator">The query object factory.</param>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		public void AddProjectionListToProjection(ProjectionListExpression toAdd, ITemplateGroupSpecificCreator frameworkElementCreator,
												  IElementCreatorCore generatedCodeElementCreator, MappingTracker trackedMappings)
		{
			foreach(var element in toAdd.ListElements)
			{
				var asField = element as IEntityFieldCore;
				if(asField == null)
				{
					throw new ORMQueryConstructionException(string.Format("The projection element '{0}' isn't a field.", element));
				}
				this.AddFieldToProjection(asField);
			}
		}

		#region Class Property Declarations
		/// <summary>Gets the fields the database returns per row, in order.</summary>
		public List<IEntityFieldCore> QueryElements
		{
			get { return _queryElements; }
		}
		/// <summary>Gets the value projectors, one per query element.</summary>
		public List<DataValueProjector> DataValueProjectors
		{
			get { return _dataValueProjectors; }
		}
		/// <summary>Gets whether each row is a single value.</summary>
		public bool IsSingleValueList { get; private set; }
		/// <summary>Gets / sets the lambda which makes the object of a row: (object[] values, int[] indices) => object.</summary>
		public LambdaExpression ProjectionInstantiatorLambda { get; set; }
		/// <summary>Gets the type of the objects made of the rows.</summary>
		public Type DestinationType { get; private set; }
		/// <summary>Gets / sets the indices passed to the instantiator.</summary>
		public int[] ProjectionFuncIndices { get; set; }
		/// <summary>Gets the data of the entities made inside the projection.</summary>
		public List<EntityPreProjectionData> PreProjectionDataBuckets { get; private set; }
		/// <summary>Gets the nested queries whose results fill elements of the rows.</summary>
		public List<NestedQuerySpecification> NestedQueries { get; private set; }
		#endregion
	}
}
