using System;
using System.ComponentModel;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typeconverter to convert between Int32 and Decimals
	/// </summary>
	public class Int32DecimalConverter : SystemTypeConverterBase<Int32>
	{
		/// <summary>
		/// Performs the actual conversion from a source value to the converter type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertFrom(object value)
		{
			// Only a boxed decimal passes. Null and other numeric types are rejected even when the
			// number would fit.
			if(value is decimal)
			{
				// Fractions round half to even, so 1.5m gives 2 and 0.5m gives 0. Values outside
				// the Int32 range throw OverflowException.
				return Convert.ToInt32((decimal)value);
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
		protected override object PerformConvertTo(Int32 value, Type destinationType)
		{
			if(destinationType==typeof(decimal))
			{
				// Every Int32 fits in a decimal exactly.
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
			// A literal 0 is an Int32, so the boxed default matches the converter type.
			return 0;
		}
	}
}
