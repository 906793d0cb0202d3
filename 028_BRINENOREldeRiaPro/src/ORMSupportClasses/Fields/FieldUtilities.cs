using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper methods for fields and field collections.
	/// </summary>
	public static class FieldUtilities
	{
		/// <summary>
		/// Determines the number of primary key fields of one entity type in the list of primary key fields specified. In an entity of a target
		/// per entity hierarchy the primary key fields of all types on the path to the root are in the list, ordered per type, and each type has
		/// the same number of primary key fields. The fields of one type are the fields with the same actual containing object name.
		/// </summary>
		/// <typeparam name="TField">The type of the fields.</typeparam>
		/// <param name="pkFields">The primary key fields.</param>
		/// <returns>the number of primary key fields of one type; 0 if there are none</returns>
		public static int DetermineNumberOfPkFields<TField>(List<TField> pkFields)
			where TField : IEntityFieldCore
		{
			if((pkFields == null) || (pkFields.Count <= 0))
			{
				return 0;
			}
			string firstTypeName = pkFields[0].ActualContainingObjectName;
			int toReturn = 0;
			foreach(TField field in pkFields)
			{
				if(field.ActualContainingObjectName == firstTypeName)
				{
					toReturn++;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the artificial alias for an element without an alias in a target per entity hierarchy.
		/// </summary>
		/// <param name="containingObjectName">Name of the entity.</param>
		/// <returns>the alias</returns>
		public static string CreateArtificialObjectAlias(string containingObjectName)
		{
			return "LPA_" + containingObjectName;
		}


		/// <summary>
		/// Gets the value states of the fields specified.
		/// </summary>
		/// <typeparam name="TField">The type of the fields.</typeparam>
		/// <param name="fields">The fields. Null elements get a null state.</param>
		/// <returns>array with a state per field</returns>
		public static FieldStateBucket[] GetEntityFieldStates<TField>(TField[] fields)
			where TField : class, IEntityFieldCore
		{
			FieldStateBucket[] toReturn = new FieldStateBucket[fields.Length];
			for(int i = 0; i < fields.Length; i++)
			{
				TField field = fields[i];
				if(field == null)
				{
					continue;
				}
				toReturn[i] = new FieldStateBucket() { CurrentValue = field.CurrentValue, DbValue = field.DbValue, IsChanged = field.IsChanged, IsNull = field.IsNull };
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the name of the type specified which can be used to find the type again: the full name with the name of its assembly.
		/// </summary>
		/// <param name="typeToName">The type.</param>
		/// <returns>the name</returns>
		public static string CreateFullTypeName(Type typeToName)
		{
			return typeToName.FullName + ", " + typeToName.Assembly.GetName().Name;
		}
	}
}
