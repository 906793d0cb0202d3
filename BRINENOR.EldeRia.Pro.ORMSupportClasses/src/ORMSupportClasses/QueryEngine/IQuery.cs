using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of every query object produced by the dynamic query engine: a DbCommand with its parameters and the relations between
	/// parameters and the fields they belong to.
	/// </summary>
	public interface IQuery : IDisposable
	{
		/// <summary>
		/// Adds the parameter specified to the parameters of this query.
		/// </summary>
		/// <param name="parameterToAdd">The parameter to add.</param>
		void AddParameter(DbParameter parameterToAdd);

		/// <summary>
		/// Adds all DbParameter elements in the list specified to the parameters of this query.
		/// </summary>
		/// <param name="parametersToAdd">The parameters to add. Can be null.</param>
		void AddParameters(IList parametersToAdd);

		/// <summary>
		/// Adds a relation between a field and the parameter created for it, so output values can be reflected back into the field after execution.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">The type converter to use when reflecting the value back, or null.</param>
		/// <returns>the added relation</returns>
		IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse);

		/// <summary>
		/// Adds a relation between a field and the parameter created for it, so output values can be reflected back into the field after execution.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">The type converter to use when reflecting the value back, or null.</param>
		/// <param name="parameterValueCanBeNull">if set to <c>true</c> a null (DBNull) parameter value is written into the field too.</param>
		/// <returns>the added relation</returns>
		IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse, bool parameterValueCanBeNull);

		/// <summary>
		/// Reflects the values of the output parameters back into the fields they're related to.
		/// </summary>
		void ReflectOutputValuesInRelatedFields();

		/// <summary>
		/// Sets the command text of the command of this query.
		/// </summary>
		/// <param name="commandText">The command text.</param>
		void SetCommandText(string commandText);

		/// <summary>
		/// Sets the command timeout of the command of this query.
		/// </summary>
		/// <param name="timeoutInterval">The timeout interval, in seconds.</param>
		void SetCommandTimeout(int timeoutInterval);

		/// <summary>
		/// Wires the transaction specified to the command of this query.
		/// </summary>
		/// <param name="transactionToWire">The transaction to wire.</param>
		void WireTransaction(DbTransaction transactionToWire);

		/// <summary>
		/// Gets or sets the connection to use for the execution of this query.
		/// </summary>
		DbConnection Connection { get; set; }

		/// <summary>
		/// Gets or sets the command of this query.
		/// </summary>
		DbCommand Command { get; set; }

		/// <summary>
		/// Gets the parameters of this query (the parameters of the command).
		/// </summary>
		IList Parameters { get; }

		/// <summary>
		/// Gets the relations between parameters and fields.
		/// </summary>
		List<IParameterFieldRelation> ParameterFieldRelations { get; }
	}
}
