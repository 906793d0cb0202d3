using System;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which maps functions found in the System.Math namespace. It exposes .NET method calls as FunctionMappingExpressions. Please
	/// see the source documentation for details on the methods exposed
	/// </summary>
	/// <remarks>All methods mapped are implemented in .NET and can be used within .NET at runtime.</remarks>
	public static class MathFunctions
	{
		/// <summary>Returns a FunctionMappingExpression that represents Math.Pow(operand1, operand2).</summary>
		public static FunctionMappingExpression Power(object operand1, object operand2)
		{
			// The third argument is the number of parameters the mapped method takes beyond the
			// operand itself, so a two-operand static call passes 2 and the array holds both
			// operands in call order.
			return new FunctionMappingExpression(typeof(Math), "Pow", 2, new[] { operand1, operand2 });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Abs(operand).</summary>
		public static FunctionMappingExpression Abs(object operand)
		{
			// A one-argument static call passes 1, and the array holds just that operand.
			return new FunctionMappingExpression(typeof(Math), "Abs", 1, new[] { operand });
		}


		/// <summary>Returns a FunctionMappingExpression that represents Math.Acos(operand).</summary>
		public static FunctionMappingExpression Acos(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Acos", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Asin(operand).</summary>
		public static FunctionMappingExpression Asin(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Asin", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Atan(operand).</summary>
		public static FunctionMappingExpression Atan(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Atan", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Atan2(operand1, operand2).</summary>
		public static FunctionMappingExpression Atan2(object operand1, object operand2)
		{
			return new FunctionMappingExpression(typeof(Math), "Atan2", 2, new[] { operand1, operand2 });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Ceiling(operand).</summary>
		public static FunctionMappingExpression Ceiling(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Ceiling", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Cos(operand).</summary>
		public static FunctionMappingExpression Cos(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Cos", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Exp(operand).</summary>
		public static FunctionMappingExpression Exp(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Exp", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Floor(operand).</summary>
		public static FunctionMappingExpression Floor(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Floor", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Log(operand1,operand2).</summary>
		public static FunctionMappingExpression Log(object operand1, object operand2)
		{
			// Operand order follows the .NET call: operand1 is the value and operand2 is the base,
			// so Log(8, 2) stands for Math.Log(8, 2).
			return new FunctionMappingExpression(typeof(Math), "Log", 2, new[] { operand1, operand2 });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Log10(operand).</summary>
		public static FunctionMappingExpression Log10(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Log10", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Round(operand).</summary>
		public static FunctionMappingExpression Round(object operand)
		{
			// The one- and two-operand overloads of Round differ only in the count passed, which
			// lets the two mappings be told apart by name plus count.
			return new FunctionMappingExpression(typeof(Math), "Round", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Round(operand1,operand2).</summary>
		public static FunctionMappingExpression Round(object operand1, object operand2)
		{
			// With two operands, operand2 is the number of decimals, so Round(2.345, 2) stands for
			// Math.Round(2.345, 2).
			return new FunctionMappingExpression(typeof(Math), "Round", 2, new[] { operand1, operand2 });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Sign(operand).</summary>
		public static FunctionMappingExpression Sign(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Sign", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Sqrt(operand).</summary>
		public static FunctionMappingExpression Sqrt(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Sqrt", 1, new[] { operand });
		}

	
		/// <summary>Returns a FunctionMappingExpression that represents Math.Tan(operand).</summary>
		public static FunctionMappingExpression Tan(object operand)
		{
			return new FunctionMappingExpression(typeof(Math), "Tan", 1, new[] { operand });
		}


		/// <summary>Returns a FunctionMappingExpression that represents Math.Truncate(operand).</summary>
		public static FunctionMappingExpression Truncate(object operand)
		{
			// Each call builds a new expression and evaluates nothing, so operands may be fields,
			// expressions or constants.
			return new FunctionMappingExpression(typeof(Math), "Truncate", 1, new[] { operand });
		}
	}
}
