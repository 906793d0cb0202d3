using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;


namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>Concrete implementation of the Action query part of the DQE queries</summary>
	public class ActionQueryCore : IActionQuery
	{
		#region Class Member Declarations
		#endregion


		/// <summary>Sets the command timeout.</summary>
		/// <param name="timeoutInterval">The timeout interval.</param>
		public virtual void SetCommandTimeout(int timeoutInterval)
		{
		}


		#region Class Property Declarations
		/// <summary>Gets or sets the Connection to use for the execution of this query</summary>
		/// <value>The connection.</value>
		public virtual DbConnection Connection
		{
			// Stored as given and never read by any other member of this class; subclasses decide
			// whether it is wired to Command.
			get;
			set;
		}

		#endregion

		
		/// <summary> ExecuteAsync</summary>
		public virtual Task<int> ExecuteAsync(CancellationToken cancellationToken)
		{
            // The base returns a null task rather than a completed one, so awaiting it throws a
            // NullReferenceException; any subclass that is run through the asynchronous path must
            // override this and hand back a real task.
            return null;
		}


		/// <summary>Executes the query loaded in this object</summary>
		/// <returns>The number of rows affected by this query or the Return Value of the DbCommand if ExecuteForReturnValue was set. If a timeout occurred, -1 is returned.</returns>
		/// <exception cref="GeneralORMAdapterException">Thrown when a DBException is detected which doesn't occur if a timeout was set to = -1.</exception>
		public virtual int Execute()
		{
            // Zero reads as "no rows affected", which callers can tell apart from the -1 that
            // signals a timeout, so the base never looks like a timed-out call.
            return 0;
		}
		
		
		/// <summary>
		/// Gets a value indicating whether this query contains one obect which can be packed into an ADO.NET 2.0 packet.
		/// If true, the object isn't added to the Parameters collection with the rest of the parameters, but put in a special
		/// property as this parameter is treated specially. If false, the object, if it holds a value other than null, is
		/// added to the collection of parameters. The object should be an instance of DbParameter as every other parameter is.
		/// </summary>
		/// <value><see langword="true"></see> if this instance can be packed ADO.NET 2.0 packet; otherwise, <see langword="false"></see>.</value>
		public virtual bool CanBePacked
		{
			// With false, a packable object is not kept apart: if it holds a non-null value it
			// goes into Parameters like any other DbParameter.
			get { return false; }
		}

		#region IDisposable Members

		/// <summary>
		/// Implementation of the IDisposable interface
		/// </summary>
		public virtual void Dispose()
		{
		}
		#endregion

		/// <summary>
		/// Adds the parameter to specified to the total set of parameters in this query.
		/// </summary>
		/// <param name="parameterToAdd">DbParameter to add to the query.</param>
		public virtual void AddParameter(DbParameter parameterToAdd)
		{
		}
		
		
		/// <summary>
		/// Adds all the elements in the list to the this query parameters collection.
		/// </summary>
		/// <param name="parametersToAdd">List containing parameters to add</param>
		public virtual void AddParameters(IList parametersToAdd)
		{
		}
		

		/// <summary>
		/// Add output value for synching after an INSERT to the Actioncommand parametercollection.
		/// An output value is the dbValue on the entityfield the parameter is attached to
		/// </summary>
		/// <param name="valueAsParameterValue">Value as parametervalue.</param>
		public virtual void AddOutputParameterValueForSync(ParameterValue valueAsParameterValue)
		{
		}
		
		
		/// <summary>
		/// Adds a pair of entityfield and parameter. The entityfield determines how the dynamic query engine
		/// determines the exact value of the parameter, to enable dynamic SQL queries
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">typeConverter to use to convert the field type to the db fel type.</param>
		/// <returns>the added IParameterFieldRelation object</returns>
		public virtual IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse)
		{
            // Null is returned because no relation is created or stored; callers that use the
            // result to set up conversion must expect null from the base.
            return null;
		}


		/// <summary>
		/// Adds a pair of entityfield and parameter. The entityfield determines how the dynamic query engine
		/// determines the exact value of the parameter, to enable dynamic SQL queries
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">typeConverter to use to convert the field type to the db fel type.</param>
		/// <param name="parameterValueCanBeNull">determines whether the parameter's value can be set to null,
		/// even if the field doesn't hold a null value. If set to false, the parameter value isn't set if the
		/// field doesn't hold a null</param>
		/// <returns>the added IParameterFieldRelation object</returns>
		public virtual IParameterFieldRelation AddParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse, bool parameterValueCanBeNull)
		{
            // Same as the shorter overload: the parameterValueCanBeNull flag is ignored here and
            // nothing is stored, so the result is always null.
            return null;
		}


		/// <summary>
		/// Method which reflects the output values of output parameters back to the related fields
		/// in the foundation.
		/// </summary>
		public virtual void ReflectOutputValuesInRelatedFields()
		{
		}


		/// <summary>
		/// Method which reflects the output values of output parameters, see method 
		/// ReflectOutputValuesInRelatedFields. In this method, no TypeConversion is used, the values
		/// are reflected back into the ParameterValue objects.
		/// </summary>
		public virtual void ReflectOutputValuesInParameterValues()
		{
		}


		/// <summary>
		/// Wires the transaction to wire.
		/// </summary>
		/// <param name="transactionToWire">The transaction to wire.</param>
		public virtual void WireTransaction(DbTransaction transactionToWire)
		{
		}
		

		/// <summary>
		/// Sets the CommandText of the containing Command object.
		/// </summary>
		/// <param name="commandText">CommandText to use.</param>
		/// <remarks>CommandText is set here so wrapping classes don't have to access the Command object directly.</remarks>
		public virtual void SetCommandText(string commandText)
		{
		}


		#region Class Property Declarations
		
		/// <summary>
		/// Gets or sets the DbCommand which contains the action query to execute
		/// </summary>
		/// <value>The command.</value>
		public virtual DbCommand Command
		{
			// A plain stored value: SetCommandText, WireTransaction and SetCommandTimeout do not
			// write to it here, so setting text or a timeout has no effect on this object until a
			// subclass does so.
			get;
			set;
		}


		/// <summary>
		/// Gets the encapsulated IList object.
		/// </summary>
		/// <value>The parameters.</value>
		public virtual IList Parameters
		{
			// The base hands back null, not an empty list, and AddParameter and AddParameters keep
			// nothing; code that enumerates this must check for null unless a subclass supplies
			// the list.
			get { return null;}
		}
		
		
		/// <summary>
		/// Gets the encapsulated IParameterFieldRelation object.
		/// </summary>
		/// <value>The parameter field relations.</value>
		public virtual List<IParameterFieldRelation> ParameterFieldRelations
		{
			// Null rather than an empty list, because AddParameterFieldRelation stores nothing
			// here; enumerating callers need a null check.
			get { return null; }	
		}

		#endregion
		
		#region IActionQuery Members

		/// <summary>Add's a DbCommand object which is used to fetch a sequence value for a DbParameter object. Used for queries
		/// which execute actions on tables (Inserts, Updates, Deletes) which update a table with a sequence retrieval parameter</summary>
		/// <param name="sequenceRetrievalCommand">DbCommand instance to use to retrieve the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if true, the query which should retrieve the sequence value(s) is called first and
		/// only depending on the outcome of the sequence retrieval query the actual query will be called. The parameters in the query get 
		/// the value of the retrieval query, which has to return a row with at least the same amount of columns as parameters contained in this
		/// query object. This constrains the query which sets the parameter values to be a query like SELECT val1 FROM dual. Otherwise it's an 
		/// invalid query
		/// </param>
		/// <returns>
		/// The added ISequenceRetrievalQuery object populated with the parameters specified.
		/// </returns>
		public virtual ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst)
		{
            // No sequence query is built or kept, so the returned object is null and
            // SequenceRetrievalQueries stays null as well.
            return null;
		}


		/// <summary>Add's a DbCommand object which is used to fetch a sequence value for a DbParameter object. Used for queries
		/// which execute actions on tables (Inserts, Updates, Deletes) which update a table with a sequence retrieval parameter</summary>
		/// <param name="sequenceRetrievalCommand">DbCommand instance to use to retrieve the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if true, the query which should retrieve the sequence value(s) is called first and
		/// only depending on the outcome of the sequence retrieval query the actual query will be called. The parameters in the query get 
		/// the value of the retrieval query, which has to return a row with at least the same amount of columns as parameters contained in this
		/// query object. This constrains the query which sets the parameter values to be a query like SELECT val1 FROM dual. Otherwise it's an 
		/// invalid query
		/// </param>
		/// <param name="sequenceParameters">list of db parameter which should retrieve their sequence value by this sequenceRetrievalQuery</param>
		/// <returns>
		/// The added ISequenceRetrievalQuery object populated with the parameters specified.
		/// </returns>
        public virtual ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, List<DbParameter> sequenceParameters)
        {
            // The supplied parameter list is not kept; callers that fill the returned query must
            // handle null from the base.
            return null;
        }


		/// <summary>Add's a DbCommand object which is used to fetch a sequence value for a DbParameter object. Used for queries
		/// which execute actions on tables (Inserts, Updates, Deletes) which update a table with a sequence retrieval parameter</summary>
		/// <param name="sequenceRetrievalCommand">DbCommand instance to use to retrieve the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if true, the query which should retrieve the sequence value(s) is called first and
		/// only depending on the outcome of the sequence retrieval query the actual query will be called. The parameters in the query get 
		/// the value of the retrieval query, which has to return a row with at least the same amount of columns as parameters contained in this
		/// query object. This constrains the query which sets the parameter values to be a query like SELECT val1 FROM dual. Otherwise it's an 
		/// invalid query
		/// </param>
		/// <param name="setParametersAsOutputParameters">if true, the parameters which receive the sequence value are set as output parameters.</param>
		/// <returns>
		/// The added ISequenceRetrievalQuery object populated with the parameters specified.
		/// </returns>
        public virtual ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, bool setParametersAsOutputParameters)
        {
            // setParametersAsOutputParameters has no effect here, because no parameter is touched
            // and null is returned.
            return null;
        }


		/// <summary>Add's a DbCommand object which is used to fetch a sequence value for a DbParameter object. Used for queries
		/// which execute actions on tables (Inserts, Updates, Deletes) which update a table with a sequence retrieval parameter</summary>
		/// <param name="sequenceRetrievalCommand">DbCommand instance to use to retrieve the sequence value.</param>
		/// <param name="executeSequenceCommandFirst">if true, the query which should retrieve the sequence value(s) is called first and
		/// only depending on the outcome of the sequence retrieval query the actual query will be called. The parameters in the query get 
		/// the value of the retrieval query, which has to return a row with at least the same amount of columns as parameters contained in this
		/// query object. This constrains the query which sets the parameter values to be a query like SELECT val1 FROM dual. Otherwise it's an 
		/// invalid query
		/// </param>
		/// <param name="setParametersAsOutputParameters">if true, the parameters which receive the sequence value are set as output parameters.</param>
		/// <param name="sequenceParameters">list of db parameter which should retrieve their sequence value by this sequenceRetrievalQuery</param>
		/// <returns>
		/// The added ISequenceRetrievalQuery object populated with the parameters specified.
		/// </returns>
		public virtual ISequenceRetrievalQuery AddSequenceRetrievalQuery(DbCommand sequenceRetrievalCommand, bool executeSequenceCommandFirst, bool setParametersAsOutputParameters, List<DbParameter> sequenceParameters)
		{
			// The widest overload also ignores every argument; the other overloads do not forward
			// to it, so each one has to be overridden separately.
			return null;
		}


		/// <summary>
		/// Merges the parameters of this query neatly  into the parameter list of the query passed in.
		/// </summary>
		/// <param name="query">Query object to merge into</param>
		public virtual void MergeInto(IActionQuery query)
		{
		}
		
		
		/// <summary>
		/// Adds the output parameter for the reader. If a read is done on the result of this query, these
		/// output parameters are reflected back to the supplied fields in the foundation.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public virtual void AddOutputParameterForReader(DbParameter parameter)
		{
		}
		
		
		/// <summary>
		/// Gets the Encapsulated ISequenceRetrievalQuery instances
		/// </summary>
		/// <value>The sequence retrieval queries.</value>
		public virtual List<ISequenceRetrievalQuery> SequenceRetrievalQueries
		{
			// Null rather than an empty list, because nothing is ever added through
			// AddSequenceRetrievalQuery in the base.
			get { return null; }
		}
		
		
		/// <summary>
		/// Gets the Encapsulated IParameterParameterRelation instances
		/// </summary>
		/// <value>The parameter parameter relations.</value>
		public virtual List<ParameterParameterRelation> ParameterParameterRelations
		{
			// Null by default; MergeInto does not fill this, so callers must check before
			// enumerating.
			get { return null; }
		}
		
		
		/// <summary>
		/// Gets the Encapsulated DbParameter instances which are output parameters, added for ordering.
		/// </summary>
		/// <value>The output parameters for reader.</value>
		public virtual List<DbParameter> OutputParametersForReader
		{
			// AddOutputParameterForReader stores nothing in the base, so this ordered list is
			// null, not empty.
			get { return null; }
		}
		
		
		/// <summary>
		/// Gets or sets the forced return value of this query. This value is only used if the subclass of ActionQueryCore is
		/// a stored procedure call. The value is placed in the returnvalue of the call after execution.
		/// </summary>
		/// <value>The forced return value.</value>
		public virtual int ForcedReturnValue
		{
			// An int auto-property, so it starts at 0 when never set; Execute does not read it in
			// the base.
			get;
			set;
		}
		
		
		/// <summary>
		/// Gets or sets a value indicating whether this object should execute through the DataReader. This is in 
		/// effect for a DataSet fill action, which uses the DbDataReader through an implementation of the DbDataAdapter class. 
		/// If true, the query is executed through a DbDataReader and not with the ExecuteNonQuery() method of the DbCommand.
		/// Default value is false.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if [execute through db data reader]; otherwise, <see langword="false"/>.
		/// </value>
		public virtual bool ExecuteThroughDbDataReader
		{
			// An auto-property starting at false, which matches the documented default of running
			// through ExecuteNonQuery rather than a DbDataReader.
			get;
			set;
		}
		
		
		/// <summary>
		/// Gets or sets the return value parameter of the encapsulated DbCommand.
		/// </summary>
		/// <value>
		/// The return value parameter.
		/// </value>
		public virtual DbParameter ReturnValueParameter
		{
			// Starts as null and is not attached to Command here; any subclass that reads the
			// return value must assign it first.
			get;
			set;
		}
		#endregion
	}
}
