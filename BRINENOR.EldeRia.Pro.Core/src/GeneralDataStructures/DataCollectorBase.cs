using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// Base class of the objects which collect data from the user in a property grid, e.g. the source of an import. The
	/// properties shown are those named by GetPropertyNamesForBag; a change of one is raised as PropertyChanged.
	/// </summary>
	public abstract class DataCollectorBase : INotifyPropertyChanged
	{
		#region Events
		/// <summary>
		/// Raised when a property of the bag changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion


		/// <summary>
		/// Returns the names of the properties which form the bag of this collector.
		/// </summary>
		/// <returns>the property names</returns>
		protected abstract HashSet<string> GetPropertyNamesForBag();


		/// <summary>
		/// Raises PropertyChanged for the property specified. A name which isn't in the bag is an error of the subclass.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="propertyName">The name of the property changed.</param>
		protected void RaiseOnChange(object oldValue, object newValue, string propertyName)
		{
			if(!this.GetPropertyNamesForBag().Contains(propertyName))
			{
				throw new ArgumentException(string.Format("'{0}' isn't a property of the bag of {1}.", propertyName, this.GetType().Name), "propertyName");
			}
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the names of the properties the user fills in.
		/// </summary>
		public IEnumerable<string> PropertyNames
		{
			get { return this.GetPropertyNamesForBag(); }
		}

		/// <summary>
		/// Gets a value indicating whether the data collected is complete.
		/// </summary>
		public abstract bool IsReady { get; }
		#endregion
	}
}
