using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// configuration information transfer object for the dependency injection information. Provides a per-field 
	/// configuration. 
	/// </summary>
	public class DependencyInjectionConfigInformation
	{
		private System.Collections.Generic.List<System.Reflection.Assembly> _additionalAssemblies;
		private System.Collections.Generic.List<string> _namespaceFilterFragments;


		/// <summary>
		/// CTor
		/// </summary>
		public DependencyInjectionConfigInformation()
		{
			// Both lists start empty, so AddAssembly and AddNamespaceFilterFragment work without
			// any setup.
			_additionalAssemblies = new System.Collections.Generic.List<System.Reflection.Assembly>();
			_namespaceFilterFragments = new System.Collections.Generic.List<string>();
		}


		/// <summary>
		/// Adds the assembly specified to the list of assemblies to scan
		/// </summary>
		/// <param name="toAdd">The assembly to add.</param>
		public void AddAssembly(System.Reflection.Assembly toAdd)
		{
			// There is no null or duplicate check, so the same assembly can be added more than
			// once.
			_additionalAssemblies.Add(toAdd);
		}


		/// <summary>
		/// Adds the namespace filter fragment to the list of fragments to skip search assemblies.
		/// </summary>
		/// <param name="namespaceFilterFragment">The namespace filter fragment.</param>
		public void AddNamespaceFilterFragment(string namespaceFilterFragment)
		{
			_namespaceFilterFragments.Add(namespaceFilterFragment);
		}


		/// <summary>
		/// Gets or sets the additional assemblies.
		/// </summary>
		/// <value>The additional assemblies.</value>
		public System.Collections.Generic.List<System.Reflection.Assembly> AdditionalAssemblies
		{
			get { return _additionalAssemblies; }
			// The setter replaces the whole list. Assigning null makes later AddAssembly calls
			// throw NullReferenceException.
			set { _additionalAssemblies = value; }
		}

		
		/// <summary>
		/// Gets or sets the list of namespace filter fragments. These fragments are simple strings. If an assembly
		/// has a FullName which contains such a string, the assembly will not be scanned. Examples: 'System.','Microsoft.',etc.
		/// </summary>
		public System.Collections.Generic.List<string> NamespaceFilterFragments
		{
			get { return _namespaceFilterFragments; }
			// The setter replaces the whole list. Assigning null makes later
			// AddNamespaceFilterFragment calls throw NullReferenceException.
			set { _namespaceFilterFragments = value; }
		}
	}
}
