using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Simple predicate class which takes a delegate to a method to execute as the function to return the boolean for the call. 
	/// Useful for model-based delegates.
	/// </summary>
	[Serializable]
	public class DelegatePredicate : Predicate
	{
		private readonly DelegatePredicateCallback _callback;
		

		/// <summary>CTor</summary>
		/// <param name="callback">Method to call</param>
		public DelegatePredicate(DelegatePredicateCallback callback) : this(callback, false)
		{
		}


		/// <summary>CTor</summary>
		/// <param name="callback">Method to call</param>
		/// <param name="negate">If true, the Negate property will be set to true.</param>
		public DelegatePredicate(DelegatePredicateCallback callback, bool negate)
		{
			// Null is rejected here so that InterpretPredicate and ToQueryText can call _callback
			// without further checks.
			if(callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			_callback = callback;
			Negate = negate;
		}


		/// <summary>
		/// Method which will return the boolean indicating if the entity passed in, evaluates to true or false
		/// </summary>
		/// <param name="entity">The entity to evaluate</param>
		/// <returns>bool which indicates at what state the entity is according to this Predicate implementation</returns>
		protected override bool InterpretPredicate(IEntityCore entity)
		{
			// XOR with Negate flips the callback's result only when negated. For example, true ^
			// true gives false and false ^ true gives true, while Negate false passes the result
			// through unchanged.
			return _callback(entity) ^ Negate;
		}


		/// <summary>
		/// Method which will return a string which will contain a clause in a SQL query.
		/// </summary>
		/// <returns>String containing the clause of a SQL query.</returns>
		public override string ToQueryText()
		{
			return ToQueryText(false);
		}


		/// <summary>
		/// Method which will return a string which will contain a clause in a SQL query.
		/// </summary>
		/// <param name="inHavingClause">Flag to indicate that this predicate is targeted for a Having clause</param>
		/// <returns>String containing the clause of a SQL query.</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			string negatePart = string.Empty;
			if(Negate)
			{
				negatePart = "NOT ";
			}

			// The text names the callback's declaring type and method, e.g. "NOT
			// Ns.Filters.IsActive(entity)". The delegate's target instance is not part of it.
			return string.Format("{0}{1}.{2}(entity)", negatePart, _callback.Method.DeclaringType.FullName, _callback.Method.Name);
		}
	}
}
