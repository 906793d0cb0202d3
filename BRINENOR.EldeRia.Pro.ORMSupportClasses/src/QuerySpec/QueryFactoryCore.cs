using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>Base class for a factory to create query instances. Internally uses an ElementCreator instance to create query elements with. </summary>
	public abstract class QueryFactoryCore
	{
		#region Members
		/// <summary>
		/// Per-factory counter, so numbers are unique only within one factory instance; it is not
		/// synchronized.
		/// </summary>
		private int _aliasCounter;
		#endregion
		

		#region Construction
		/// <summary>Base ctor</summary>
		protected QueryFactoryCore()
		{
		}
		#endregion



		/// <summary>Creates a new ElementCreator instance. Should always create brand new instances.</summary>
		/// <returns>a new ElementCreator object instance.</returns>
		protected abstract IElementCreatorCore CreateElementCreator();


		/// <summary>Returns the next available alias counter value</summary>
		/// <returns>The next alias counter value</returns>
		protected int GetNextAliasCounterValue()
		{
			// Pre-increment makes the first value handed out 1, never 0.
			_aliasCounter++;
			return _aliasCounter;
		}


		/// <summary>Returns the plain SQL support func to create fields to be mapped on primitive values.</summary>
		/// <returns>A func to create the fields which are manually mapped to primitive values.</returns>
		protected abstract Func<string, string, Type, IEntityFieldCore> GetFieldCreatorFunc();
		

		#region Factory Methods
		/// <summary>Creates a new Dynamic query object</summary>
		/// <returns>new DynamicQuery object instance</returns>
		public DynamicQuery Create()
		{
			return this.Create(string.Empty);
		}


		/// <summary>Creates a new Dynamic query object with the alias specified.</summary>
		/// <param name="alias">The alias for this instance</param>
		/// <returns>new DynamicQuery object instance</returns>
		public DynamicQuery Create(string alias)
		{
			return new DynamicQuery(CreateElementCreator(), alias, GetNextAliasCounterValue());
		}


		/// <summary>Creates a new Entity query object</summary>
		/// <returns>new EntityQuery object instance</returns>
		public EntityQuery<TEntity> Create<TEntity>()where TEntity : IEntityCore
		{
			return this.Create<TEntity>(string.Empty);
		}
		

		/// <summary>Creates a new Entity query object using the alias specified.</summary>
		/// <param name="alias">The alias for this instance</param>
		/// <returns>new EntityQuery object instance</returns>
		public EntityQuery<TEntity> Create<TEntity>(string alias)where TEntity : IEntityCore
		{
			return new EntityQuery<TEntity>(CreateElementCreator(), alias, GetNextAliasCounterValue());
		}
		#endregion


		#region FromSql methods
		/// <summary>
		/// Executes the plain SQL query (and its parameters if any) as the source of a table/view.
		/// </summary>
		/// <typeparam name="T">POCO type which will be mapped onto resultset, it maps to a resultrow, so it directly reflects the result set of the SQL query / stored procedure</typeparam>
		/// <param name="sqlQuery">The SQL Query to execute</param>
		/// <param name="parameterValues">The parameter values for the SQL Query to execute. Can be null (no parameters are there) or any other object type: if not null, it contains the values of the parameter, one per property. The object which you pass, has to have properties with the same amount of parameters in it as the query has. The order of the query is reflected in the property definition order. The names are not relevant, only the amount and type of the parameters are.</param>
		/// <param name="alias">Optional alias for the derived table, if not specified, an alias is created  automatically</param>
		/// <returns>The DynamicQuery with the plain SQL embedded </returns>
		public DynamicQuery<T> FromSql<T>(string sqlQuery, object parameterValues, string alias)
		{
			// A fresh query takes the next alias counter value, so every FromSql call advances the
			// counter even though the derived table alias below does not use it.
			var toReturn = this.Create();
			var querySpecification = new PlainSQLQuerySpecification(sqlQuery, parameterValues);
			// Null, empty or whitespace-only aliases all fall back to the same fixed alias, so two
			// FromSql sources in one query without explicit aliases would share it.
			var aliasToUse = string.IsNullOrWhiteSpace(alias) ? "PS_ALIAS" : alias;
			querySpecification.Alias = aliasToUse;
			// A separate element creator is requested here; CreateElementCreator is expected to
			// return a new instance on each call.
			var relation = this.CreateElementCreator().CreateDynamicRelation(querySpecification);
			toReturn.From(new RelationCollection(relation));
			var fields = new List<IEntityFieldCore>();
			// Only public instance properties are read; the order of the selected fields follows
			// the order reflection returns them in.
			var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance);
			var fieldCreatorFunc = GetFieldCreatorFunc();
			foreach (var prop in properties) 
			{
				// Properties marked with the projection-ignore attribute, directly or through
				// inheritance, get no field, so the select list can be shorter than the property
				// list.
				if (prop.GetCustomAttribute(typeof(EldeRiaProProjectionIgnoreAttribute), true) == null)
					fields.Add(fieldCreatorFunc.Invoke(prop.Name, aliasToUse, prop.PropertyType));
			}
			// The fields are passed as an object array because Select takes a params object[];
			// with no eligible properties an empty array is passed.
			return toReturn.Select<T>(fields.Cast<object>().ToArray());
		}
		#endregion
	}
}
