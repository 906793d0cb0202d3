// Stand-in of the designer's application core (not among the sources): a list of meta-data objects found by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// A list of objects which are found by a key.
	/// </summary>
	/// <typeparam name="T">The type of the objects.</typeparam>
	public class KeyedList<T> : List<T>
	{
		#region Class Member Declarations
		private readonly Func<T, string> _keyProducer;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="keyProducer">Produces the key of an object.</param>
		public KeyedList(Func<T, string> keyProducer)
		{
			_keyProducer = keyProducer;
		}


		/// <summary>
		/// Finds the first object with the key given.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>the object, or the default if there is none</returns>
		public T FindFirstByKey(string key)
		{
			return this.FirstOrDefault(e => _keyProducer(e) == key);
		}
	}
}
