using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Simple predicate class which takes a delegate to a method to execute as the function to return the boolean for the call. 
	/// Useful for model-based delegates. Typed version of DelegatePredicate
	/// </summary>
	/// <typeparam name="TEntity">Type of the entity the delegate evaluates</typeparam>
	[Serializable]
	public class DelegatePredicate<TEntity> : Predicate where TEntity : IEntityCore
	{
		private readonly Predicate<TEntity> _func;

		/// <summary>CTor</summary>
		/// <param name="func">Method to call</param>
		public DelegatePredicate(Predicate<TEntity> func) : this(func, false)
		{
		}


		/// <summary>CTor</summary>
		/// <param name="func">Method to call</param>
		/// <param name="negate">If true, the Negate property will be set to true.</param>
		public DelegatePredicate(Predicate<TEntity> func, bool negate)
		{
			// Null is rejected here so that InterpretPredicate and ToQueryText can use _func
			// without further checks.
			if(func == null)
			{
				throw new ArgumentNullException("func");
			}
			_func = func;
			Negate = negate;
		}


		/// <summary>
		/// Method which will return the boolean indicating if the entity passed in, evaluates to true or false
		/// </summary>
		/// <param name="entity">The entity to evaluate</param>
		/// <returns>bool which indicates at what state the entity is according to this Predicate implementation</returns>
		protected override bool InterpretPredicate(IEntityCore entity)
		{
			// The cast throws InvalidCastException when the entity is not a TEntity, so only
			// evaluate this predicate against entities of that type. XOR with Negate inverts the
			// result when negated, e.g. true ^ true gives false.
			return _func((TEntity)entity) ^ Negate;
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

			// This uses the same format as the untyped DelegatePredicate, e.g. "NOT
			// Ns.Filters.IsActive(entity)".
			return string.Format("{0}{1}.{2}(entity)", negatePart, _func.Method.DeclaringType.FullName, _func.Method.Name);
		}
	}
}
