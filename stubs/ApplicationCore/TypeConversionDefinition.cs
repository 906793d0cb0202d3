// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// A type conversion definition of a project: which type converter to use for database fields of a given .NET type and, where set,
	/// a given DB type, length, precision and scale. The type-converter plugin assigns the converters of the ones the user picks.
	/// </summary>
	public class TypeConversionDefinition
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the .NET type of the database fields to convert.
		/// </summary>
		public Type DotNetTypeToConvert { get; set; }
		/// <summary>
		/// Gets or sets the DB type (the driver's type enum value) the database field has to have, if DbTypeSet.
		/// </summary>
		public int DbType { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether DbType has to match.
		/// </summary>
		public bool DbTypeSet { get; set; }
		/// <summary>
		/// Gets or sets the length the database field has to have, if LengthSet.
		/// </summary>
		public int Length { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether Length has to match.
		/// </summary>
		public bool LengthSet { get; set; }
		/// <summary>
		/// Gets or sets the precision the database field has to have, if PrecisionSet.
		/// </summary>
		public int Precision { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether Precision has to match.
		/// </summary>
		public bool PrecisionSet { get; set; }
		/// <summary>
		/// Gets or sets the scale the database field has to have, if ScaleSet.
		/// </summary>
		public int Scale { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether Scale has to match.
		/// </summary>
		public bool ScaleSet { get; set; }
		/// <summary>
		/// Gets or sets the type converter to use.
		/// </summary>
		public TypeConverterDefinition ConverterToUse { get; set; }
		/// <summary>
		/// Gets the name of the type converter to use (a column of the plugin's grid).
		/// </summary>
		public string ConverterToUseName
		{
			get { return this.ConverterToUse == null ? string.Empty : this.ConverterToUse.TypeFullName; }
		}
		/// <summary>
		/// Gets the .NET type the converter turns the values into (a column of the plugin's grid).
		/// </summary>
		public Type ConverterCoreType
		{
			get { return this.ConverterToUse == null ? null : this.ConverterToUse.CoreType; }
		}
		#endregion
	}
}
