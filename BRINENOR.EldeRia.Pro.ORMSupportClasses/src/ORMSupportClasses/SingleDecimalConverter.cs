using System;
using System.ComponentModel;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typeconverter to convert between single and decimals
	/// </summary>
	public class SingleDecimalConverter : SystemTypeConverterBase<Single>
	{
		/// <summary>
		/// Performs the actual conversion from a source value to the converter type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertFrom(object value)
		{
			// Only a boxed decimal passes. A boxed double or null is rejected.
			if(value is decimal)
			{
				// A float keeps only about 7 significant digits, so 0.1234567891m comes back as
				// about 0.1234568f. This conversion loses precision but does not throw.
				return Convert.ToSingle((decimal)value);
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
		protected override object PerformConvertTo(Single value, Type destinationType)
		{
			if(destinationType==typeof(decimal))
			{
				// This rounds to at most 7 significant digits. NaN, infinities and magnitudes
				// beyond the decimal range throw OverflowException.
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
			// The f suffix makes the boxed default a Single. A plain 0.0 would box as Double.
			return 0.0f;
		}
	}
}
