namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// Interface to the Type definition class used to describe a DBField type instance, which contains a reference to a db type
	/// (when used in a driver specific type system) as well as a reference to the regular .net framework type for this type.
	/// The specific driver can determine how it deals with the synchronization between sql types and .net framework type.
	/// </summary>
	public interface IDBTypeDefinition
	{
		/// <summary>The driver specific db type value of this type definition.</summary>
		int DBType { get; set; }

		/// <summary>Indicates this field's type as a System.Type .NET Runtime type. This can be used to provide a mapping into the wished object domain / DAL</summary>
		Type DBTypeAsNETType { get; set; }
		
		/// <summary>the length of the field</summary>
		int Length { get; set; }

		/// <summary>the precision, only needed with NUMERIC/DECIMAL db fields</summary>
		int Precision { get; set; }

		/// <summary>The scale, needed only with NUMERIC/DECIMAL db fields</summary>
		int Scale { get; set; }


		/// <summary>Name of the user defined type this DBField is aligned to. This value may be
		/// null (or 0 length) when this DBField is not aligned to a user defined type</summary>
		string UserDefinedTypeName { get; set; }


		/// <summary>
		/// Name of the owner of the UDT type, if applicable. This name should be
		/// used to access UDT's using fullname 3 or 4 part notation. If not applicable, it will
		/// be either null or 0 length. The user should check the udtname member.
		/// </summary>
		string UserDefinedTypeOwner { get; set; }


		/// <summary>
		/// Name of the catalog containing the user defined type, if applicable. It will
		/// be either null or 0 length if not applicable.When not applicable, the user should check the udtname member.
		/// </summary>
		string UserDefinedTypeCatalog { get; set; }
		
		
		/// <summary>Bool value which indicates whether this type definition contains a value for the UserDefinedTypeName member.
		/// If so, the type is a sql alias or UDT type. If not, the type is just a plain db supported type.</summary>
		bool IsOfUserDefinedType{ get; }

	
		/// <summary>Bool value which indicates whether this type is a type which requires an insert value (or the DEFAULT value) when
		/// this type is used in a query construct like in DDL "Charfield Char(2) Not NULL". In that case, an insert value must be added
		/// and/or a default value must be added if the rdbms is able to do so.</summary>
		bool RequiresInsertValue { get; set; }


		/// <summary>String with AS STRING the datatype</summary>
		string DBTypeAsString { get; set;}
	}
}
