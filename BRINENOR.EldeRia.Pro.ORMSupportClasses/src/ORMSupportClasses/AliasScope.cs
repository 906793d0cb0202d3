using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Scope holding actual aliases given to entities participating in a query.
	/// </summary>
	public class AliasScope
	{
		#region Class Member Declarations
		/// <summary>
		/// Readonly, so the lookup built with Add lasts for the life of the scope.
		/// </summary>
		private readonly Dictionary<string, string> _scopeData;
		/// <summary>
		/// Unlike the alias lookup, this can be replaced wholesale through its setter, and may then
		/// be null.
		/// </summary>
		private Dictionary<string, string> _artificialAliasPerEntity;
		private string _selectListAlias;
		#endregion

		#region Class Constructor/Destructor
		/// <summary>
		/// CTor
		/// </summary>
		public AliasScope()
		{
			_scopeData = new Dictionary<string, string>();
			_artificialAliasPerEntity = new Dictionary<string, string>();
			_selectListAlias = string.Empty;
		}
		#endregion

		#region Public Class Methods
		/// <summary>
		/// Adds the specified alias to the scope
		/// </summary>
		/// <param name="key">The key to store the alias by.</param>
		/// <param name="value">The alias to store.</param>
		public void Add(string key, string value)
		{
			// Dictionary.Add throws on a duplicate key, so each entering alias can be registered
			// only once per scope.
			_scopeData.Add(key, value);
		}


		/// <summary>
		/// Gets the real alias given to the entity involved in the query scope given the alias used as entering alias to find it.
		/// </summary>
		/// <param name="aliasToFind">The alias to find.</param>
		/// <param name="realAlias">The real alias.</param>
		/// <returns>True if alias is found, false otherwise</returns>
		public bool GetRealAlias(string aliasToFind, out string realAlias)
		{
			// A miss returns false and sets realAlias to null; a null aliasToFind makes
			// TryGetValue throw ArgumentNullException.
			return _scopeData.TryGetValue(aliasToFind, out realAlias);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Sets the artificial alias per entity lookup hash.
		/// </summary>
		/// <value>The artificial alias per entity.</value>
		public Dictionary<string, string> ArtificialAliasPerEntity
		{
			get { return _artificialAliasPerEntity; }
			set { _artificialAliasPerEntity = value; }
		}
		/// <summary>
		/// Sets the select list alias.
		/// </summary>
		/// <value>The select list alias.</value>
		public string SelectListAlias
		{
			get { return _selectListAlias; }
			set { _selectListAlias = value; }
		}
		#endregion
	}
}
