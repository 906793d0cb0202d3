using System;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Class which implements the DataValueProjector. This class is used as a datacontainer class: it, however, applies a type converter on the value projected
	/// by the base class to convert it to the value to store. 
	/// </summary>
	public class TypeConverterDataValueProjector : DataValueProjector
	{
		#region Class Member Declarations
		private TypeConverter _typeConverterToUse;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="projectedResultName">Name of the projected result.</param>
		/// <param name="valueIndex">Index of the value.</param>
		/// <param name="valueType">Type of the value.</param>
		/// <param name="typeConverterToUse">The type converter to use.</param>
		public TypeConverterDataValueProjector(string projectedResultName, int valueIndex, Type valueType, TypeConverter typeConverterToUse )
			: this(projectedResultName, valueIndex, valueType, false, null, null, typeConverterToUse)
		{
		}

		/// <summary>CTor</summary>
		/// <param name="projectedResultName">Name of the projected result.</param>
		/// <param name="valueIndex">Index of the value.</param>
		/// <param name="valueType">Type of the value.</param>
		/// <param name="typeConverterToUse">The type converter to use.</param>
		/// <param name="setUsingCTorHint">if true, fieldtype can be initialized using a CTor hint, otherwise not</param>
		/// <param name="valueProducerFunc">The value producer function.</param>
		/// <param name="valueProducerFuncParameterIndices">The value producer func parameter indices.</param>
		public TypeConverterDataValueProjector(string projectedResultName, int valueIndex, Type valueType, bool setUsingCTorHint,
			ProjectionValueProducerFunc valueProducerFunc, int[] valueProducerFuncParameterIndices, TypeConverter typeConverterToUse) :
			base(projectedResultName, valueIndex, valueType, setUsingCTorHint, valueProducerFunc, valueProducerFuncParameterIndices)
		{
			_typeConverterToUse = typeConverterToUse;
			// An explicit valueType always wins. Only when it is null is the type taken from an
			// instance the converter creates, and if that instance is null, ValueType stays null.
			if((valueType == null) && (_typeConverterToUse != null))
			{
				object instance = _typeConverterToUse.CreateInstance(null, null);
				if(instance != null)
				{
					this.ValueType = instance.GetType();
				}
			}
		}


		/// <summary>
		/// Does a post process action on the passed in preliminaryProjectionResult, which is the result of the actual projection on sourceValues. In this
		/// class we do a type conversion using the typeconverter specified.
		/// </summary>
		/// <param name="preliminaryProjectionResult">The preliminary projection result.</param>
		/// <param name="sourceValues">The source values.</param>
		protected override object ValuePostProcess(object preliminaryProjectionResult, object[] sourceValues)
		{
			// The converter can be cleared later through the setter, which makes this behave like
			// the base class.
			if(_typeConverterToUse == null)
			{
				return base.ValuePostProcess(preliminaryProjectionResult, sourceValues);
			}
			// ConvertFrom uses a null context and the current culture. A converter that can't
			// handle the value typically throws NotSupportedException.
			return _typeConverterToUse.ConvertFrom(preliminaryProjectionResult);
		}


		#region Class Property Declarations

		/// <summary>
		/// Gets / sets the type converter to use.
		/// </summary>
		///	<remarks> 
		///	Run-time User Settable Property .
		///	
		///		Default: NULL
		///</remarks>
		public TypeConverter TypeConverterToUse
		{
			get { return _typeConverterToUse;}
			// Replacing the converter doesn't update ValueType, which still reflects the type
			// given or derived at construction.
			set { _typeConverterToUse = value;}
		}
		#endregion
	}
}
