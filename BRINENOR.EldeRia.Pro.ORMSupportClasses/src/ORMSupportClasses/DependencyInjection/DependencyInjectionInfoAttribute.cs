using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Marks a class as an injectable: an instance of it is set in the property specified of each new instance of the target type (or, with
	/// TargetKind Hierarchy, of its subtypes).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DependencyInjectionInfoAttribute : Attribute
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="targetType">The type to inject instances into.</param>
		/// <param name="propertyName">The property of the target type to set.</param>
		public DependencyInjectionInfoAttribute(Type targetType, string propertyName)
		{
			this.TargetType = targetType;
			this.PropertyName = propertyName;
			this.TargetKind = DependencyInjectionTargetKind.Hierarchy;
			this.ContextType = DependencyInjectionContextType.NewInstancePerTarget;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the type to inject instances into.</summary>
		public Type TargetType { get; private set; }
		/// <summary>Gets the property of the target type to set.</summary>
		public string PropertyName { get; private set; }
		/// <summary>Gets or sets whether subtypes of the target type are targets as well.</summary>
		public DependencyInjectionTargetKind TargetKind { get; set; }
		/// <summary>Gets or sets whether each target gets a new instance or all share one.</summary>
		public DependencyInjectionContextType ContextType { get; set; }
		#endregion
	}
}
