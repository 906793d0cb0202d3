using System;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SqlServer
{
	/// <summary>
	/// A CLR user defined type of a SQL Server catalog, looked up by its bare type name by the schema retriever.
	/// </summary>
	public class UserDefinedType
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the .NET type the values of the UDT have; System.Object if the type's assembly can't be loaded here.
		/// </summary>
		public Type TypeInstance { get; set; }
		/// <summary>
		/// Gets or sets the maximum length in bytes of the UDT (-1 for unlimited).
		/// </summary>
		public int MaxLength { get; set; }
		/// <summary>
		/// Gets or sets the precision of the UDT.
		/// </summary>
		public int Precision { get; set; }
		/// <summary>
		/// Gets or sets the scale of the UDT.
		/// </summary>
		public int Scale { get; set; }
		#endregion
	}
}
