using System.Linq;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector object which projects a value located on a predefined index from a source array to a target value. 
	/// </summary>
	public interface IDataValueProjector : IProjector
	{
		/// <summary>
		/// Gets or sets the value index.
		/// </summary>
		/// <value>The index of the value in the source array to retrieve.</value>
		int ValueIndex { get; set; }
		/// <summary>
		/// Projects the value from the passed in data coming from the data-source, to a value.
		/// </summary>
		/// <param name="sourceValues">The array with values from the data-source.</param>
		/// <returns>
		/// The value for the target property. If the type for the property defined using SetTargetPropertyInfo isn't matching with the type of this value
		/// the engine can convert the value, however this is only possible if the type defined is a string type or can be converted from string
		/// (so it has a static Parse() method or implements IConvertible and has a default ctor). 
		/// </returns>
		/// <remarks>
		/// The value returned should be of the same type as the property object member passed into SetPropertyInfo(). 
		/// If targetValueType is assigned with a value, this is the type. If that's not the case,
		/// the type of the source value should match the type defined for the target object's field / property. 
		/// </remarks>
		/// <seealso cref="IProjector.SetTargetPropertyInfo"/>
		object ProjectValue(object[] sourceValues);
	}
}
