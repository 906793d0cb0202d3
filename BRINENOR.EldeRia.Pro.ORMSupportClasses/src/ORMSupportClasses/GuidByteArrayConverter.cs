using System;
using System.ComponentModel;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Typeconverter to convert between byte arrays and guids.
	/// </summary>
	public class GuidByteArrayConverter : SystemTypeConverterBase<Guid>
	{
		/// <summary>
		/// Performs the actual conversion from a source value to the converter type
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The result of the conversion</returns>
		/// <exception cref="NotSupportedException"/>
		protected override object PerformConvertFrom(object value)
		{
			// A null value or any non-byte-array value gives null here, so both end up in the
			// NotSupportedException branch.
			byte[] asByteArray = value as byte[];
			
			if(asByteArray != null)
			{
				// The Guid constructor needs exactly 16 bytes. Any other length, including an
				// empty array, throws ArgumentException instead of NotSupportedException.
				return new Guid(asByteArray);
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
			// Only byte[] is accepted. Requests for other types, such as string, go to the
			// exception branch even though a Guid could be formatted.
			if(destinationType==typeof(byte[]))
			{
				// This always gives 16 bytes in the Guid's own layout, where the first three
				// groups are little-endian. It round-trips through the constructor above, but it
				// does not match the order of the hex text.
				return value.ToByteArray();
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
			// return empty byte array
			return new byte[0];
		}
	}
}
