using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Implementation which returns instances of <see cref="EldeRiaProProvider2"/> as the IQueryProvider instance used by
	/// the base class instance.
	/// </summary>
	/// <typeparam name="T">Type of item stored in this data source instance.</typeparam>
	public class DataSource2<T> : DataSourceBase<T> where T:class
    {
		#region Class Members Declaration
		/// <summary>
		/// One provider per data source, created once, so every query built from this source runs
		/// through the same adapter and context.
		/// </summary>
		private readonly EldeRiaProProvider2 _providerToUse;
		#endregion

	    /// <summary>CTor</summary>
		/// <param name="adapterToUse">The adapter (UnitOfWork) to use.</param>
		/// <param name="creator">The element creator to use for query execution.</param>
		/// <param name="customFunctionMappings">The custom function mappings.</param>
		/// <param name="contextToUse">The context to use when fetching elements.</param>
		public DataSource2(IDataAccessAdapter adapterToUse, IElementCreatorCore creator, FunctionMappingStore customFunctionMappings, Context contextToUse)
		{
			// The arguments are passed on unchecked, so any validation is left to the provider.
			_providerToUse = new EldeRiaProProvider2(adapterToUse, creator, customFunctionMappings, contextToUse);
		}

		/// <summary>
		/// Returns the <see cref="T:System.Linq.IQueryProvider"/> that created this <see cref="T:System.Linq.IQueryable`1"/>.
		/// </summary>
		public override System.Linq.IQueryProvider Provider
		{
			get { return _providerToUse; }
		}
	}
}
