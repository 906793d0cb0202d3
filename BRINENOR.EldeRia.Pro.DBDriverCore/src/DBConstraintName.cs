using System;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The name of a constraint which isn't an element of its own, like the primary key constraint of a table. It keeps the original value
	/// (as loaded or after the last reset) next to the current value, so a rename can be detected. Changes of the current value are undoable.
	/// </summary>
	public class DBConstraintName : ISerializableToXml
	{
		#region Class Member Declarations
		private readonly string _elementName;
		private readonly CommandifiedMember<string, DBTableChangeType> _currentValue;
		private string _originalValue;
		#endregion

		/// <summary>
		/// Raised when the current value of a constraint name which had an original value has changed, also when the change is undone.
		/// </summary>
		public event EventHandler HasBeenChanged;


		/// <summary>
		/// Initializes a new instance of the <see cref="DBConstraintName"/> class, with an empty name.
		/// </summary>
		/// <param name="elementName">Name of the xml element the name is written to.</param>
		public DBConstraintName(string elementName)
		{
			this._elementName = elementName;
			this._originalValue = string.Empty;
			this._currentValue = new CommandifiedMember<string, DBTableChangeType>(elementName, DBTableChangeType.PkConstraintName, string.Empty);
			this._currentValue.ValueChanged += this._currentValue_ValueChanged;
		}


		#region Class Method Declarations
		/// <summary>
		/// Resets the change tracking: the current value becomes the original value.
		/// </summary>
		public void ResetChangeTracker()
		{
			this._originalValue = this.CurrentValue;
		}


		/// <summary>
		/// Serializes this name as an element with the current value and, if it differs, the original value.
		/// </summary>
		/// <param name="serializer">The serializer to write to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement(this._elementName);
			serializer.Writer.WriteAttributeString("Value", this.CurrentValue);
			if(this.OriginalValue != this.CurrentValue)
			{
				serializer.Writer.WriteAttributeString("OriginalValue", this.OriginalValue);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes this name from the element the reader is positioned on. The values read aren't undoable and raise no event.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			var currentValue = reader.GetOptionalAttribute("Value", s => s, string.Empty);
			this._currentValue.SetInitialValue(currentValue);
			this._originalValue = reader.GetOptionalAttribute("OriginalValue", s => s, currentValue);
		}
		#endregion


		#region Event handlers
		private void _currentValue_ValueChanged(object sender, MemberChangedEventArgs<DBTableChangeType, string> e)
		{
			// Naming a constraint which had no name yet (e.g. while the catalog is read from the database) is no change of its name.
			if(!string.IsNullOrEmpty(this.OriginalValue))
			{
				this.HasBeenChanged.RaiseEvent(this);
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the current value. Null is stored as an empty string.
		/// </summary>
		public string CurrentValue
		{
			get { return this._currentValue.MemberValue; }
			set { this._currentValue.MemberValue = value ?? string.Empty; }
		}


		/// <summary>
		/// Gets the original value: the value as loaded, or as it was at the last reset of the change tracking.
		/// </summary>
		public string OriginalValue
		{
			get { return this._originalValue; }
		}


		/// <summary>
		/// Gets a value indicating whether the current value is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(this.CurrentValue); }
		}
		#endregion
	}
}
