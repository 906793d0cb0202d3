using System;
using System.ComponentModel;
using System.Globalization;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the type converters of field values: converts a value of type T (the field's type) to the type of the target column and
	/// back. Derived classes do the actual conversions in PerformConvertFrom and PerformConvertTo.
	/// </summary>
	/// <typeparam name="T">The .NET type of the field.</typeparam>
	public abstract class SystemTypeConverterBase<T> : TypeConverter
	{
		#region Class Methods
		/// <summary>
		/// Returns whether a value of the type specified can be converted to a value of type T: true, PerformConvertFrom decides.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="sourceType">The type of the value.</param>
		/// <returns>true</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}


		/// <summary>
		/// Returns whether a value of type T can be converted to the type specified: true, PerformConvertTo decides.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="destinationType">The type to convert to.</param>
		/// <returns>true</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}


		/// <summary>
		/// Converts the value specified (a column value) to a value of type T. Null and DBNull.Value stay null; a value of type T is returned as is.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value">The value to convert.</param>
		/// <returns>the converted value</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if((value == null) || (value == DBNull.Value))
			{
				return null;
			}
			if(value is T)
			{
				return value;
			}
			return this.PerformConvertFrom(value);
		}


		/// <summary>
		/// Converts the value specified (a value of type T) to the type specified (the column's type). Null and DBNull.Value stay null.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destinationType">The type to convert to.</param>
		/// <returns>the converted value</returns>
		/// <exception cref="NotSupportedException">if the value isn't of type T</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if((value == null) || (value == DBNull.Value))
			{
				return null;
			}
			if(!(value is T))
			{
				throw new NotSupportedException(string.Format("{0} can only convert values of type {1}, not of type {2}.", this.GetType().Name, typeof(T).FullName, value.GetType().FullName));
			}
			return this.PerformConvertTo((T)value, destinationType);
		}


		/// <summary>
		/// Converts the value specified to a value of type T.
		/// </summary>
		/// <param name="value">The value, not null.</param>
		/// <returns>the converted value</returns>
		protected abstract object PerformConvertFrom(object value);


		/// <summary>
		/// Converts the value specified to a value of the type specified.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="destinationType">The type to convert to.</param>
		/// <returns>the converted value</returns>
		protected abstract object PerformConvertTo(T value, Type destinationType);


		/// <summary>
		/// Creates the message for the exception thrown when the value specified can't be converted to type T.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>the message</returns>
		protected string CreateInvalidConvertFromExceptionMessage(object value)
		{
			return string.Format("{0} can't convert a value of type {1} to type {2}.", this.GetType().Name, (value == null) ? "null" : value.GetType().FullName, typeof(T).FullName);
		}


		/// <summary>
		/// Creates the message for the exception thrown when a value of type T can't be converted to the type specified.
		/// </summary>
		/// <param name="destinationType">The type to convert to.</param>
		/// <returns>the message</returns>
		protected string CreateInvalidConvertToExceptionMessage(Type destinationType)
		{
			return string.Format("{0} can't convert a value of type {1} to type {2}.", this.GetType().Name, typeof(T).FullName, (destinationType == null) ? "null" : destinationType.FullName);
		}
		#endregion
	}
}
