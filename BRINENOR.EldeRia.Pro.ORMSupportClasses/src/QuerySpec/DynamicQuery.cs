using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Query which returns the rows of a projection: the fields and expressions given to Select, from the source given to From.
	/// </summary>
	public class DynamicQuery : QuerySpec
	{
		#region Class Member Declarations
		private IEntityFieldCore[] _projection;
		private readonly List<NestedQuerySpecification> _nestedQueries = new List<NestedQuerySpecification>();
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="creator">The element creator of the generated layer.</param>
		/// <param name="alias">The alias of the query; empty if none.</param>
		/// <param name="aliasCounter">The number of this query within its factory.</param>
		public DynamicQuery(IElementCreatorCore creator, string alias, int aliasCounter) : base(creator, alias, aliasCounter)
		{
			_projection = new IEntityFieldCore[0];
		}


		/// <summary>
		/// CTor which copies the query specified: its projection, source, filter, sort, group by, limit and paging.
		/// </summary>
		/// <param name="toCopy">The query to copy.</param>
		protected DynamicQuery(DynamicQuery toCopy) : base(toCopy)
		{
			_projection = toCopy._projection;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Sets the projection of this query: fields, and expressions (which become expression fields named F followed by their position).
		/// </summary>
		/// <param name="fieldsOrExpressions">The fields and expressions to select.</param>
		/// <returns>this query</returns>
		public DynamicQuery Select(params object[] fieldsOrExpressions)
		{
			_projection = this.CreateProjection(fieldsOrExpressions);
			return this;
		}


		/// <summary>
		/// Sets the projection of this query and returns a query whose rows are materialized as instances of T: each field's value is set on the public
		/// property of T named after the field's alias, or its name if it has no alias.
		/// </summary>
		/// <typeparam name="T">The type of the rows.</typeparam>
		/// <param name="fieldsOrExpressions">The fields and expressions to select.</param>
		/// <returns>the typed query, with this query's source, filter, sort, group by and limits</returns>
		/// <exception cref="ORMQueryConstructionException">if T has no settable property for a field</exception>
		public DynamicQuery<T> Select<T>(params object[] fieldsOrExpressions)
		{
			this.Select(fieldsOrExpressions);
			return new DynamicQuery<T>(this);
		}


		/// <summary>
		/// Gets the fields of the projection.
		/// </summary>
		/// <returns>the fields selected</returns>
		public IEntityFieldCore[] GetAllFieldsFromProjection()
		{
			return _projection;
		}


		/// <summary>
		/// Gets the value projectors of the projection: per field, its value in a row by index, typed after the field.
		/// </summary>
		/// <returns>the value projectors</returns>
		public List<IDataValueProjector> GetProjectionAsProjectorsList()
		{
			var fields = this.GetFieldsForQuery();
			var toReturn = new List<IDataValueProjector>(fields.Length);
			for(int i = 0; i < fields.Length; i++)
			{
				toReturn.Add(new DataValueProjector(GetFieldName(fields[i]), i, fields[i].DataType));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the fields of the projection as SelfServicing entity fields, to fetch them through a DAO.
		/// </summary>
		/// <returns>the fields</returns>
		public IEntityFields GetProjectionAsEntityFields()
		{
			IEntityFieldCore[] fields = this.GetFieldsForQuery().Select(f => FieldExtensionMethods.CoerceToSelfServicingField(f)).ToArray();
			return new EntityFields(fields, null);
		}


		/// <summary>
		/// Gets, per name of a field in the projection (its alias, or its name), the index of the field.
		/// </summary>
		/// <returns>the name to index map</returns>
		public Dictionary<string, int> GetProjectionNameToIndexMap()
		{
			var toReturn = new Dictionary<string, int>(StringComparer.Ordinal);
			for(int i = 0; i < _projection.Length; i++)
			{
				toReturn[GetFieldName(_projection[i])] = i;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the fields this query selects.
		/// </summary>
		/// <returns>the fields of the projection</returns>
		/// <exception cref="ORMQueryConstructionException">if nothing is selected</exception>
		protected override IEntityFieldCore[] GetFieldsForQuery()
		{
			if(_projection.Length == 0)
			{
				throw new ORMQueryConstructionException("The query has no projection: call Select() with the fields to fetch.");
			}
			return _projection;
		}


		/// <summary>
		/// Gets the name a field has in the resultset: its alias, or its name.
		/// </summary>
		internal static string GetFieldName(IEntityFieldCore field)
		{
			return string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias;
		}


		/// <summary>
		/// Creates the fields of a projection from the fields and expressions specified.
		/// </summary>
		private IEntityFieldCore[] CreateProjection(object[] fieldsOrExpressions)
		{
			ArgumentVerifier.CantBeNull(fieldsOrExpressions, "fieldsOrExpressions");
			var toReturn = new IEntityFieldCore[fieldsOrExpressions.Length];
			for(int i = 0; i < fieldsOrExpressions.Length; i++)
			{
				object element = fieldsOrExpressions[i];
				var asField = element as IEntityFieldCore;
				if(asField != null)
				{
					toReturn[i] = asField;
					continue;
				}
				var asExpression = element as IExpression;
				if(asExpression != null)
				{
					var asMapping = asExpression as FunctionMappingExpression;
					toReturn[i] = BlockFactory.CreateExpressionField("F" + i.ToString(), (asMapping == null) ? asExpression : asMapping.AsBooleanValue(), typeof(object), this.Creator);
					continue;
				}
				throw new ORMQueryConstructionException(string.Format("The element at position {0} of the projection is a '{1}', not a field or an expression.",
																	  i, (element == null) ? "null" : element.GetType().FullName));
			}
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the type of the rows this query returns: object[].
		/// </summary>
		public virtual Type ResultsetType
		{
			get { return typeof(object[]); }
		}

		/// <summary>
		/// Gets the queries nested in the projection. The projection of this API holds fields and expressions only, so it's empty.
		/// </summary>
		public List<NestedQuerySpecification> NestedQueries
		{
			get { return _nestedQueries; }
		}

		/// <summary>
		/// Gets the kind of this query.
		/// </summary>
		protected override string QueryKind
		{
			get { return "DynamicQuery"; }
		}
		#endregion
	}
}
