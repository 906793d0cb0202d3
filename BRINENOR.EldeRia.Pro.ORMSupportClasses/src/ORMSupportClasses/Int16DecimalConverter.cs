using System;
using System.ComponentModel;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typeconverter to convert between Int16 and Decimals
	/// </summary>
	public class Int16DecimalConverter : SystemTypeConverterBase<Int16>
	{
		/// <summary>
		/// Performs the actual conversion from a source value to the converter type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertFrom(object value)
		{
			// This is true only for a boxed decimal. Null, or a boxed int or double, is rejected
			// even when the number would fit.
			if(value is decimal)
			{
				// Convert rounds to the nearest integer, with halves going to the even one: 2.5m
				// gives 2 and 3.5m gives 4. Values outside -32768..32767 throw OverflowException.
				return Convert.ToInt16((decimal)value);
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
		protected override object PerformConvertTo(Int16 value, Type destinationType)
		{
			if(destinationType==typeof(decimal))
			{
				// Every Int16 fits in a decimal exactly, so this direction never rounds or
				// overflows.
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
			// The cast is needed so the boxed value is an Int16. A bare 0 would box as Int32, and
			// unboxing it as Int16 would fail.
			return (Int16)0;
		}
	}
}
