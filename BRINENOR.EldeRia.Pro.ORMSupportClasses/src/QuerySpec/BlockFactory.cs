#pragma warning disable 1591

using System;
using System.Diagnostics.CodeAnalysis;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Class which creates new QuerySpec structures.
	/// </summary>
	internal class BlockFactory
	{
		/// <summary>
		/// Creates a new column item which wraps an expression
		/// </summary>
		/// <param name="name">The name for the element.</param>
		/// <param name="toWrap">the expression to wrap</param>
		/// <param name="resultType">The type of the result.</param>
		/// <returns>an instance which implements the IEntityFieldCore interface, which is the base of DynamicColumnItem</returns>
		internal static IEntityFieldCore CreateExpressionField(string name, IExpression toWrap, Type resultType, IElementCreatorCore creator)
		{
			// Only an IElementCreator2 yields an EntityField2. Any other creator, including null,
			// yields an EntityField.
			if(creator is IElementCreator2)
			{
				return new EntityField2(name, toWrap, resultType);
			}
			else
			{
				return new EntityField(name, toWrap, resultType);
			}
		}

		/// <summary>
		/// Creates a new columnItem which holds the expression passed in
		/// </summary>
		/// <param name="expression">The expression to wrap</param>
		/// <returns></returns>
		internal static IEntityField2 CreateExpressionField(IExpression expression)
		{
			// Every field made by this overload is named "ExF", so fields that need distinct names
			// must use the named overload.
			return CreateExpressionField("ExF", expression);
		}

		/// <summary>
		/// Creates a new columnItem which holds the expression passed in
		/// </summary>
		/// <param name="name">The name for the field.</param>
		/// <param name="expression">The expression to wrap.</param>
		/// <returns></returns>
		internal static IEntityField2 CreateExpressionField(string name, IExpression expression)
		{
			ArgumentVerifier.CantBeNull(expression, "expression");
			// A null expression is rejected first. A null or empty name falls back to "ExF", the
			// same name the one-argument overload uses.
			return new EntityField2(string.IsNullOrEmpty(name) ? "ExF" : name, expression);
		}
	}
}

#pragma warning restore 1591
