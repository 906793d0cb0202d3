using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.EntityClasses
{
	///<summary>
	/// Base class for all entity classes. This class is used to be able to keep the entity classes generic.
	///</summary>
	[Serializable()]
	public abstract class CommonEntityBase: EntityBase
	{
		/// <summary> CTor</summary>
		public CommonEntityBase():base()
		{
		}
		
		/// <summary> Deserialization CTor</summary>
		protected CommonEntityBase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
