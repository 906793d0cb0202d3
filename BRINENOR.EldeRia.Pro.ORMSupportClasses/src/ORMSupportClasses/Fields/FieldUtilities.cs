using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper methods for fields and field collections.
	/// </summary>
	public static class FieldUtilities
	{
		/// <summary>
		/// Determines the type of the values of the type specified: the underlying type of a Nullable&lt;T&gt; if unwrapNullableTypes is set, otherwise the
		/// type itself.
		/// </summary>
		/// <param name="typeToCheck">The type.</param>
		/// <param name="unwrapNullableTypes">if set to <c>true</c> a Nullable&lt;T&gt; gives T.</param>
		/// <returns>the type</returns>
		public static Type DetermineRealType(Type typeToCheck, bool unwrapNullableTypes)
		{
			if(unwrapNullableTypes && (typeToCheck != null))
			{
				return Nullable.GetUnderlyingType(typeToCheck) ?? typeToCheck;
			}
			return typeToCheck;
		}


		/// <summary>
		/// Determines the number of primary key fields of one entity type in the list of primary key fields specified. In an entity of a target
		/// per entity hierarchy the primary key fields of all types on the path to the root are in the list, ordered per type, and each type has
		/// the same number of primary key fields. The fields of one type are the fields with the same actual containing object name.
		/// </summary>
		/// <typeparam name="TField">The type of the fields.</typeparam>
		/// <param name="pkFields">The primary key fields.</param>
		/// <returns>the number of primary key fields of one type; 0 if there are none</returns>
		public static int DetermineNumberOfPkFields<TField>(List<TField> pkFields)
			where TField : IEntityFieldCore
		{
			if((pkFields == null) || (pkFields.Count <= 0))
			{
				return 0;
			}
			string firstTypeName = pkFields[0].ActualContainingObjectName;
			int toReturn = 0;
			foreach(TField field in pkFields)
			{
				if(field.ActualContainingObjectName == firstTypeName)
				{
					toReturn++;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the artificial alias for an element without an alias in a target per entity hierarchy.
		/// </summary>
		/// <param name="containingObjectName">Name of the entity.</param>
		/// <returns>the alias</returns>
		public static string CreateArtificialObjectAlias(string containingObjectName)
		{
			return "LPA_" + containingObjectName;
		}


		/// <summary>
		/// Gets the value states of the fields specified.
		/// </summary>
		/// <typeparam name="TField">The type of the fields.</typeparam>
		/// <param name="fields">The fields. Null elements get a null state.</param>
		/// <returns>array with a state per field</returns>
		public static FieldStateBucket[] GetEntityFieldStates<TField>(TField[] fields)
			where TField : class, IEntityFieldCore
		{
			FieldStateBucket[] toReturn = new FieldStateBucket[fields.Length];
			for(int i = 0; i < fields.Length; i++)
			{
				TField field = fields[i];
				if(field == null)
				{
					continue;
				}
				toReturn[i] = new FieldStateBucket() { CurrentValue = field.CurrentValue, DbValue = field.DbValue, IsChanged = field.IsChanged, IsNull = field.IsNull };
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the name of the type specified which can be used to find the type again: the full name with the name of its assembly.
		/// </summary>
		/// <param name="typeToName">The type.</param>
		/// <returns>the name</returns>
		public static string CreateFullTypeName(Type typeToName)
		{
			return typeToName.FullName + ", " + typeToName.Assembly.GetName().Name;
		}

		/// <summary>
		/// Creates the default value of the type specified: the zero value of a value type, null for a reference type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>the default value</returns>
		public static object CreateDefaultValueForType(Type type)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}


		/// <summary>
		/// Compares the two values specified by value: boxed value types by Equals, byte arrays element by element.
		/// </summary>
		/// <param name="value1">The first value. Can be null.</param>
		/// <param name="value2">The second value. Can be null.</param>
		/// <returns>true if the values are equal</returns>
		public static bool ValuesAreEqual(object value1, object value2)
		{
			if((value1 == null) || (value2 == null))
			{
				return (value1 == null) && (value2 == null);
			}
			byte[] bytes1 = value1 as byte[];
			byte[] bytes2 = value2 as byte[];
			if((bytes1 != null) && (bytes2 != null))
			{
				return bytes1.SequenceEqual(bytes2);
			}
			return value1.Equals(value2);
		}


		/// <summary>
		/// Determines whether a field has to be set to the value specified: when the value differs from the current value, or when the entity is
		/// new and the field wasn't set yet (so a value equal to the default is still inserted).
		/// </summary>
		/// <param name="isChanged">Whether the field was changed.</param>
		/// <param name="currentValue">The current value.</param>
		/// <param name="dbValue">The db value.</param>
		/// <param name="entityIsNew">Whether the entity is new.</param>
		/// <param name="valueToSet">The value to set.</param>
		/// <param name="valueComparer">The comparer of two values.</param>
		/// <returns>true if the field has to be set</returns>
		public static bool DetermineIfFieldShouldBeSet(bool isChanged, object currentValue, object dbValue, bool entityIsNew, object valueToSet, Func<object, object, bool> valueComparer)
		{
			if(entityIsNew && !isChanged)
			{
				return true;
			}
			return !valueComparer(currentValue, valueToSet);
		}


		/// <summary>
		/// Checks whether the integer specified in text form has no more digits than the precision specified.
		/// </summary>
		/// <param name="valueAsString">The value in text form.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="message">Receives the error message when the value doesn't fit.</param>
		/// <returns>true if the value fits</returns>
		public static bool CheckPrecision(string valueAsString, int precision, ref string message)
		{
			int digits = valueAsString.Count(char.IsDigit);
			if(digits <= precision)
			{
				return true;
			}
			message = string.Format("The value {0} has {1} digits, more than the precision {2} of the field allows.", valueAsString, digits, precision);
			return false;
		}


		/// <summary>
		/// Checks whether the decimal specified (in text form and as value) fits the precision and scale specified. Too many digits before the
		/// decimal separator is an overflow; too many after it is a scale overflow, which the correction action can repair by truncating or
		/// rounding the value.
		/// </summary>
		/// <param name="valueAsString">The absolute value in text form.</param>
		/// <param name="value">The value; receives the corrected value.</param>
		/// <param name="correctionAction">What to do with a scale overflow.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="overflowError">Receives whether the integer part doesn't fit.</param>
		/// <param name="scaleError">Receives whether the fraction doesn't fit and wasn't corrected.</param>
		/// <param name="message">Receives the error message.</param>
		public static void CheckPrecisionAndScale(string valueAsString, ref object value, ScaleOverflowCorrectionAction correctionAction, int precision, int scale,
												  out bool overflowError, out bool scaleError, out string message)
		{
			message = string.Empty;
			string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			int separatorIndex = valueAsString.IndexOf(separator, StringComparison.Ordinal);
			string integerPart = separatorIndex < 0 ? valueAsString : valueAsString.Substring(0, separatorIndex);
			string fractionPart = separatorIndex < 0 ? string.Empty : valueAsString.Substring(separatorIndex + separator.Length).TrimEnd('0');
			int integerDigits = integerPart.TrimStart('0').Count(char.IsDigit);
			overflowError = integerDigits > (precision - scale);
			scaleError = false;
			if(overflowError)
			{
				message = string.Format("The value {0} has {1} digits before the decimal separator, more than precision {2} and scale {3} allow.", valueAsString, integerDigits, precision, scale);
				return;
			}
			if(fractionPart.Length <= scale)
			{
				return;
			}
			switch(correctionAction)
			{
				case ScaleOverflowCorrectionAction.Truncate:
					decimal factor = (decimal)Math.Pow(10, scale);
					value = Math.Truncate((decimal)value * factor) / factor;
					break;
				case ScaleOverflowCorrectionAction.Round:
					value = Math.Round((decimal)value, scale);
					break;
				default:
					scaleError = true;
					message = string.Format("The value {0} has {1} digits after the decimal separator, more than scale {2} allows.", valueAsString, fractionPart.Length, scale);
					break;
			}
		}


		/// <summary>
		/// Corrects the scale of the single or double specified to the scale specified, by the correction action specified.
		/// </summary>
		/// <param name="value">The value (float or double).</param>
		/// <param name="correctionAction">What to do with a scale overflow; None leaves the value as is.</param>
		/// <param name="scale">The scale.</param>
		/// <returns>the corrected value, of the type of the value specified</returns>
		public static object CheckPrecisionScaleSingleDouble(object value, ScaleOverflowCorrectionAction correctionAction, int scale)
		{
			double asDouble = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			double factor = Math.Pow(10, scale);
			double corrected;
			switch(correctionAction)
			{
				case ScaleOverflowCorrectionAction.Truncate:
					corrected = Math.Truncate(asDouble * factor) / factor;
					break;
				case ScaleOverflowCorrectionAction.Round:
					corrected = Math.Round(asDouble, scale);
					break;
				default:
					return value;
			}
			return value is float ? (object)(float)corrected : corrected;
		}


		/// <summary>
		/// Gets the names of the fields whose current value differs between the two field sets specified.
		/// </summary>
		/// <param name="originalFields">The fields before.</param>
		/// <param name="newFields">The fields after.</param>
		/// <returns>the names</returns>
		public static List<string> GetNamesOfChangedFields(IEntityFieldsCore originalFields, IEntityFieldsCore newFields)
		{
			List<string> toReturn = new List<string>();
			for(int i = 0; i < newFields.Count; i++)
			{
				if((i >= originalFields.Count) || !ValuesAreEqual(originalFields.GetCurrentValue(i), newFields.GetCurrentValue(i)))
				{
					toReturn.Add(newFields.GetFieldInfo(i).Name);
				}
			}
			return toReturn;
		}
	}
}
