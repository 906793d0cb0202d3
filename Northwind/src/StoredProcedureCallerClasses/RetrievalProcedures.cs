/*
 * Declares a stored-procedure wrapper class whose only member is a private constructor, so no code
 * outside the class can create an instance.
 */
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

using Northwind;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;
using Northwind.CollectionClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;

namespace Northwind.StoredProcedureCallerClasses
{
	/// <summary>
	/// <para>Wrapper class for Retrieval stored procedures.</para>
	/// </summary>
	public class RetrievalProcedures
	{        
		/// <summary>
		/// As the sole constructor and private, it also keeps classes outside this one from
		/// deriving from it.
		/// </summary>
		private RetrievalProcedures()
		{
		}
} }
