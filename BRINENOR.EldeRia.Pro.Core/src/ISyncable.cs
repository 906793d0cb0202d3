using System;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for elements which can be synchronized with the model and which have a sync source setting.
	/// </summary>
	public interface ISyncable
	{
		/// <summary>
		/// Gets the name of the element.
		/// </summary>
		string Name { get; }
	}
}
