using System;
using System.Reflection;
using System.Reflection.Emit;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses.Miscellaneous
{
	/// <summary>
	/// Helper methods for creating dynamic setter and getter delegates.
	/// </summary>
	public static class DynamicMethodCompiler
	{
		#region Public methods

		/// <summary>
		/// Creates the setter from the property using dynamically generated code by leveraging
		/// an in-memory dynamic assembly.
		/// </summary>
		/// <typeparam name="TDelegate">Type of delegate that defines the signature of the member to replace
		/// on the dynamic type implementation. It must match the property's setter pammeters plus one additional parameter
		/// for the declaring type.</typeparam>
		/// <param name="type">The type that contains the property.</param>
		/// <param name="propertyInfo">The property info that contains the property's setter information.</param>
		/// <returns>
		/// A delegate that points to the property's setter method.
		/// </returns>
		public static object CreateSetHandler<TDelegate>(Type type, PropertyInfo propertyInfo)
		{
			// Passing true also finds a non-public setter; if the property has no setter at all
			// this is null and the emitted call has no target.
			MethodInfo setMethod = propertyInfo.GetSetMethod(true);
			DynamicMethod dynMethod = CreateSetDynamicMethod();

			ILGenerator il = dynMethod.GetILGenerator();
			// The Nop opcodes do nothing at run time; the work is in the load, cast, unbox and
			// call that follow.
			il.Emit(OpCodes.Nop);

			// Stack is empty
			il.Emit(OpCodes.Ldarg_0);
			// Stack contains [0] = Object reference of the type that defines the property

			il.Emit(OpCodes.Castclass, type);
			// Stack contains [0] = Object reference of the type that defines the property casted to the correct type

			il.Emit(OpCodes.Ldarg_1);
			// Stack contains [0] = Object reference of the type that defines the property casted to the correct type
			// Stack contains [1] = Value to set on the property

			il.Emit(OpCodes.Unbox_Any, propertyInfo.PropertyType);
			// Stack contains [0] = Object reference of the type that defines the property casted to the correct type
			// Stack contains [1] = Value to set on the property unboxed to the correct type

			// Calls the actual method to set the value to the correct property
			il.Emit(OpCodes.Callvirt, setMethod);

			il.Emit(OpCodes.Nop);
			il.Emit(OpCodes.Ret);

			// TDelegate must take (object, object) and return void to match the signature made in
			// CreateSetDynamicMethod, otherwise CreateDelegate throws.
			return dynMethod.CreateDelegate(typeof(TDelegate));
		}

		/// <summary>
		/// Creates the setter from the field using dynamically generated code by leveraging
		/// an in-memory dynamic assembly.
		/// </summary>
		/// <typeparam name="TDelegate">Type of delegate that defines the signature of the member to replace
		/// on the dynamic type implementation. It must match the property's setter pammeters plus one additional parameter
		/// for the declaring type.</typeparam>
		/// <param name="type">The type that contains the property.</param>
		/// <param name="fieldInfo">The property info that contains the property's setter information.</param>
		/// <returns>
		/// A delegate that points to the property's setter method.
		/// </returns>
		public static object CreateSetHandler<TDelegate>(Type type, FieldInfo fieldInfo)
		{
			// Unlike the property overload, no Castclass is emitted on the target, so the instance
			// passed in must already be of the field's declaring type.
			DynamicMethod dynamicMethod = CreateSetDynamicMethod();

			ILGenerator il = dynamicMethod.GetILGenerator();

			// Stack is empty
			il.Emit(OpCodes.Ldarg_0);
			// Stack contains [0] = Object reference of the type that defines the field
			il.Emit(OpCodes.Ldarg_1);
			// Stack contains [0] = Object reference of the type that defines the field
			//                [1] = Value to set on the field

			UnboxIfNeeded(fieldInfo.FieldType, il);
			// Stack contains [0] = Object reference of the type that defines the field
			//                [1] = Value to set on the field unboxed to the correct type

			il.Emit(OpCodes.Stfld, fieldInfo); // Calls the actual method to set the value to the correct property
			// Stfld consumes both stack entries, leaving the stack empty as Ret requires for a
			// void method.
			il.Emit(OpCodes.Ret);

			return dynamicMethod.CreateDelegate(typeof(TDelegate));
		}
		#endregion

		#region Private methods

		private static DynamicMethod CreateSetDynamicMethod()
		{
			// Both parameters are object so one delegate shape serves every target type: argument
			// 0 is the instance, argument 1 the value.
			return new DynamicMethod("DynamicSet", typeof(void), new[] { typeof(object), typeof(object) }, typeof(DynamicMethodCompiler).Module, true);
		}

		/// <summary>
		/// Reference-typed values are stored as given, with no cast emitted for them.
		/// </summary>
		private static void UnboxIfNeeded(Type type, ILGenerator generator)
		{
			// If type is valuetype (i.e. struct or enum) emit unboxing code, ignore everything else (i.e: class/interface)
			if(type.IsValueType)
			{
				// Unbox_Any throws NullReferenceException on a null value and InvalidCastException
				// on a boxed value of another type.
				generator.Emit(OpCodes.Unbox_Any, type);
			}
		}
		#endregion
	}
}
