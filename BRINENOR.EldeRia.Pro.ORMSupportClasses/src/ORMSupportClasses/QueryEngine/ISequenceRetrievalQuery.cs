using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a query which retrieves a sequence value for an action query, executed before or after the action query. The value it returns
	/// is set as the value of each of its sequence parameters.
	/// </summary>
	public interface ISequenceRetrievalQuery
	{
		/// <summary>
		/// Adds a parameter which receives the sequence value.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns>this instance, so calls can be chained</returns>
		ISequenceRetrievalQuery AddSequenceParameter(DbParameter parameter);

		/// <summary>
		/// Executes the sequence command and sets its value into the sequence parameters.
		/// </summary>
		void Execute();

		/// <summary>
		/// Gets the command which retrieves the sequence value.
		/// </summary>
		DbCommand SequenceRetrievalCommand { get; }

		/// <summary>
		/// Gets a value indicating whether the sequence command has to be executed before the action query.
		/// </summary>
		bool ExecuteSequenceCommandFirst { get; }

		/// <summary>
		/// Gets the parameters which receive the sequence value.
		/// </summary>
		List<DbParameter> SequenceParameters { get; }
	}
}
