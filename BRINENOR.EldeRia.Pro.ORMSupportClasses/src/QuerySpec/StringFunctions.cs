using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which maps functions found in the System.String type. It exposes .NET method calls as FunctionMappingExpressions. Please
	/// see the source documentation for details on the methods exposed
	/// </summary>
	/// <remarks>All methods mapped are implemented in .NET and can be used within .NET at runtime as well.</remarks>
	public static class StringFunctions
	{
		/// <summary>Returns a FunctionMappingExpression that represents string.Concat(operand1,operand2).</summary>
		public static FunctionMappingExpression Concat(object operand1, object operand2)
		{
			// Concat is static on string, so both operands count as arguments and 2 is passed.
			return new FunctionMappingExpression(typeof(string), "Concat", 2, new[] { operand1, operand2 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.IndexOf(operand1,value).</summary>
		public static FunctionMappingExpression IndexOf(object operand1, object value)
		{
			// For instance methods the first array element is the string the method is called on,
			// and the count covers only the remaining arguments: here value alone, so 1 with two
			// elements in the array.
			return new FunctionMappingExpression(typeof(string), "IndexOf", 1, new[] { operand1, value });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.IndexOf(operand1,value,startIndex).</summary>
		public static FunctionMappingExpression IndexOf(object operand1, object value, object startIndex)
		{
			// Three elements but a count of 2, because operand1 is the instance and value and
			// startIndex are the arguments.
			return new FunctionMappingExpression(typeof(string), "IndexOf", 2, new[] { operand1, value, startIndex });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.LastIndexOf(operand1,value).</summary>
		public static FunctionMappingExpression LastIndexOf(object operand1, object value)
		{
			return new FunctionMappingExpression(typeof(string), "LastIndexOf", 1, new[] { operand1, value });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.LastIndexOf(operand1,value,startIndex).</summary>
		public static FunctionMappingExpression LastIndexOf(object operand1, object value, object startIndex)
		{
			return new FunctionMappingExpression(typeof(string), "LastIndexOf", 2, new[] { operand1, value, startIndex });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.PadLeft(operand1,totalWidth).</summary>
		public static FunctionMappingExpression PadLeft(object operand1, object totalWidth)
		{
			// totalWidth is the only argument after the instance, so the count is 1.
			return new FunctionMappingExpression(typeof(string), "PadLeft", 1, new[] { operand1, totalWidth });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.PadLeft(operand1,totalWidth,paddingChar).</summary>
		public static FunctionMappingExpression PadLeft(object operand1, object totalWidth, object paddingChar)
		{
			return new FunctionMappingExpression(typeof(string), "PadLeft", 2, new[] { operand1, totalWidth, paddingChar });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.PadRight(operand1,totalWidth).</summary>
		public static FunctionMappingExpression PadRight(object operand1, object totalWidth)
		{
			return new FunctionMappingExpression(typeof(string), "PadRight", 1, new[] { operand1, totalWidth });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.PadRight(operand1,totalWidth,paddingChar).</summary>
		public static FunctionMappingExpression PadRight(object operand1, object totalWidth, object paddingChar)
		{
			return new FunctionMappingExpression(typeof(string), "PadRight", 2, new[] { operand1, totalWidth, paddingChar });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Remove(operand1,startIndex).</summary>
		public static FunctionMappingExpression Remove(object operand1, object startIndex)
		{
			return new FunctionMappingExpression(typeof(string), "Remove", 1, new[] { operand1, startIndex });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Remove(operand1,startIndex,count).</summary>
		public static FunctionMappingExpression Remove(object operand1, object startIndex, object count)
		{
			// The count separates this overload from the one-argument Remove; a mismatch would
			// bind to the wrong mapping.
			return new FunctionMappingExpression(typeof(string), "Remove", 2, new[] { operand1, startIndex, count });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Replace(operand1,oldValue,newValue).</summary>
		public static FunctionMappingExpression Replace(object operand1, object oldValue, object newValue)
		{
			// Replace always takes two arguments after the instance, so there is no one-argument
			// form here.
			return new FunctionMappingExpression(typeof(string), "Replace", 2, new[] { operand1, oldValue, newValue });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Substring(operand1,startIndex).</summary>
		public static FunctionMappingExpression Substring(object operand1, object startIndex)
		{
			return new FunctionMappingExpression(typeof(string), "Substring", 1, new[] { operand1, startIndex });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Substring(operand1,startIndex,length).</summary>
		public static FunctionMappingExpression Substring(object operand1, object startIndex, object length)
		{
			// Substring(operand1, startIndex, length) maps to operand1.Substring(startIndex,
			// length), so the count is 2 and the array has three elements.
			return new FunctionMappingExpression(typeof(string), "Substring", 2, new[] { operand1, startIndex, length });
		}


		/// <summary>Returns a FunctionMappingExpression that represents operand1.ToLower().</summary>
		public static FunctionMappingExpression ToLower(object operand1)
		{
			// Zero arguments after the instance, so the array holds only the string itself.
			return new FunctionMappingExpression(typeof(string), "ToLower", 0, new[] { operand1 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents operand1.ToUpper().</summary>
		public static FunctionMappingExpression ToUpper(object operand1)
		{
			return new FunctionMappingExpression(typeof(string), "ToUpper", 0, new[] { operand1 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents char.ToUnicode(operand1).</summary>
		public static FunctionMappingExpression ToUnicode(object operand1)
		{
			// This mapping is declared on char rather than string, so it resolves against a char
			// method name and not a string one.
			return new FunctionMappingExpression(typeof(char), "ToUnicode", 1, new[] { operand1 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Trim().</summary>
		public static FunctionMappingExpression Trim(object operand1)
		{
			return new FunctionMappingExpression(typeof(string), "Trim", 0, new[] { operand1 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Length(operand1).</summary>
		public static FunctionMappingExpression Length(object operand1)
		{
			// Properties are mapped through their getter name, so Length uses get_Length with no
			// arguments.
			return new FunctionMappingExpression(typeof(string), "get_Length", 0, new[] { operand1 });
		}


		/// <summary>Returns a FunctionMappingExpression that represents string.Chars(operand1,index).</summary>
		public static FunctionMappingExpression Char(object operand1, object index)
		{
			// The indexer getter is get_Chars; index is its single argument, so Char(s, 0) maps to
			// s[0].
			return new FunctionMappingExpression(typeof(string), "get_Chars", 1, new[] { operand1, index });
		}
	}
}
