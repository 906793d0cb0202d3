using System;
#if CF || SILVERLIGHT
using BRINENOR.EldeRia.Pro.ORMSupportClasses.CF;
#else
#endif

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class to derive your component serviced adapter contexts from, as well as component serviced selfservicing classes. This base class implements
	/// the needed wire-up and default implementations of the abstract methods needed by it's base classes.
	/// </summary>
	[Obsolete("This class is marked obsolete, starting with v3.5. Use System.Transactions instead of COM+ based transactions for distributed transactions.", true)]   
	public abstract class ComPlusAdapterContextBase
	{
	}
}
