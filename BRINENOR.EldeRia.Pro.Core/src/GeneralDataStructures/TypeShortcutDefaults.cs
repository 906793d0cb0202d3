using System;

namespace BRINENOR.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// The default value defined for the fields of a type shortcut.
	/// </summary>
	public struct TypeShortcutDefaults
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TypeShortcutDefaults"/> struct.
		/// </summary>
		/// <param name="value">The default value.</param>
		/// <param name="alsoOnPkFields">If true, the default value is also set on primary key fields.</param>
		public TypeShortcutDefaults(string value, bool alsoOnPkFields)
		{
			this.Value = value;
			this.AlsoOnPkFields = alsoOnPkFields;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the default value.
		/// </summary>
		public string Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the default value is also set on primary key fields.
		/// </summary>
		public bool AlsoOnPkFields { get; private set; }
		#endregion
	}
}
