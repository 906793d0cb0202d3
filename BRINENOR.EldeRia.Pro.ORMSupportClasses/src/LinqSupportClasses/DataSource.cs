using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The SelfServicing root of a LINQ query over the entities of type T: its queries run through EldeRiaProProvider, in the transaction set, if any.
	/// </summary>
	/// <typeparam name="T">The type of the entities.</typeparam>
	public class DataSource<T> : DataSourceBase<T>
		where T : class
	{
		#region Class Member Declarations
		private readonly EldeRiaProProvider _provider;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="transactionToUse">The transaction to run the queries in. Can be null.</param>
		/// <param name="elementCreator">The element creator of the generated code.</param>
		/// <param name="customFunctionMappings">The function mappings to use besides those of the query engine. Can be null.</param>
		/// <param name="contextToUse">The context the fetched entities are added to. Can be null.</param>
		public DataSource(ITransaction transactionToUse, IElementCreator elementCreator, FunctionMappingStore customFunctionMappings, Context contextToUse)
		{
			_provider = new EldeRiaProProvider(transactionToUse, elementCreator, customFunctionMappings, contextToUse);
		}

		/// <summary>Gets the provider which runs the queries started from this data source.</summary>
		public override IQueryProvider Provider
		{
			get { return _provider; }
		}
	}
}
