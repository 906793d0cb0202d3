using System;
using System.ComponentModel;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typeconverter to convert between strings and guid
	/// </summary>
	public class GuidStringConverter : SystemTypeConverterBase<Guid>
	{
		/// <summary>
		/// Performs the actual conversion from a source value to the converter type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertFrom(object value)
		{
			// A null value or any non-string value gives null here and is rejected below.
			string asString = value as string;
			if(asString != null)
			{
				// Text in a format the Guid constructor does not accept throws FormatException
				// rather than NotSupportedException.
				return new Guid(asString);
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
		protected override object PerformConvertTo(Guid value, Type destinationType)
		{
			// Only string is supported as a target type.
			if(destinationType==typeof(string))
			{
				// "N" writes 32 hex digits with no hyphens or braces. The parse above also accepts
				// this form, so values written here read back unchanged.
				return value.ToString("N");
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
			return Guid.Empty;
		}
	}
}
