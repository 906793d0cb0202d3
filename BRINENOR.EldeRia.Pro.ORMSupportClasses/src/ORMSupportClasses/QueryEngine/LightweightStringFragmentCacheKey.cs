using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Key of three string fragments (e.g. catalog, schema and element name) in a <see cref="StringFragmentsCache"/>.
	/// </summary>
	public struct LightweightStringFragmentCacheKey : IEquatable<LightweightStringFragmentCacheKey>
	{
		#region Class Member Declarations
		private readonly string _fragment1;
		private readonly string _fragment2;
		private readonly string _fragment3;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fragment1">The first fragment. Can be null.</param>
		/// <param name="fragment2">The second fragment. Can be null.</param>
		/// <param name="fragment3">The third fragment. Can be null.</param>
		public LightweightStringFragmentCacheKey(string fragment1, string fragment2, string fragment3)
		{
			_fragment1 = fragment1;
			_fragment2 = fragment2;
			_fragment3 = fragment3;
		}


		/// <summary>
		/// Determines whether the key specified has the same fragments as this key.
		/// </summary>
		/// <param name="other">The other key.</param>
		/// <returns>true if all three fragments are equal (ordinal)</returns>
		public bool Equals(LightweightStringFragmentCacheKey other)
		{
			return string.Equals(this._fragment1, other._fragment1, StringComparison.Ordinal) &&
				   string.Equals(this._fragment2, other._fragment2, StringComparison.Ordinal) &&
				   string.Equals(this._fragment3, other._fragment3, StringComparison.Ordinal);
		}


		/// <summary>
		/// Determines whether the object specified is a key with the same fragments as this key.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns>true if equal</returns>
		public override bool Equals(object obj)
		{
			return (obj is LightweightStringFragmentCacheKey) && Equals((LightweightStringFragmentCacheKey)obj);
		}


		/// <summary>
		/// Returns the hash code of the fragments.
		/// </summary>
		/// <returns>hash code</returns>
		public override int GetHashCode()
		{
			int hash = 17;
			hash = (hash * 31) + (this._fragment1 == null ? 0 : this._fragment1.GetHashCode());
			hash = (hash * 31) + (this._fragment2 == null ? 0 : this._fragment2.GetHashCode());
			hash = (hash * 31) + (this._fragment3 == null ? 0 : this._fragment3.GetHashCode());
			return hash;
		}
	}
}
