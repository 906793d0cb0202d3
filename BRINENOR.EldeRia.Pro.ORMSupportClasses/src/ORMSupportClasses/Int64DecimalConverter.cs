using System;
using System.ComponentModel;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typeconverter to convert between Int64 and Decimals
	/// </summary>
	public class Int64DecimalConverter : SystemTypeConverterBase<Int64>
	{
		/// <summary>
		/// Performs the actual conversion from a source value to the converter type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertFrom(object value)
		{
			// Only a boxed decimal passes. A boxed long, or null, is rejected.
			if(value is decimal)
			{
				// Fractions round half to even, so 2.5m gives 2. Decimals beyond the Int64 range,
				// which a decimal can hold, throw OverflowException.
				return Convert.ToInt64((decimal)value);
			}
			else
			{
				throw new NotSupportedException(this.CreateInvalidConvertFromExceptionMessage(value));
			}
		}


		/// <summary>
		/// Performs the actual conversion from the converter type to the passed destination type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="destinationType">Type of the destination.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertTo(Int64 value, Type destinationType)
		{
			if(destinationType==typeof(decimal))
			{
				// Every Int64 fits in a decimal's 96-bit integer part, so no precision is lost.
				return Convert.ToDecimal(value);
			}
			else
			{
				throw new NotSupportedException(this.CreateInvalidConvertToExceptionMessage(destinationType));
			}
		}


		/// <summary>
		/// Creates an empty instance of the type this class is a converter for
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="propertyValues">An IDictionary of new property values.</param>
		/// <returns>
		/// An instance of the type this converter converts to and from or null if no instance could be created.
		/// </returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The L suffix makes the boxed default an Int64. A plain 0 would box as Int32 and fail
			// an unbox to long.
			return 0L;
		}
	}
}
