using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.EventArguments;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Abstract base class of all elements of the relational meta-model. It offers the change notification (property changes of the element itself and
	/// changes, additions and removals of contained elements), the designer flags, custom properties and the logging of errors and warnings.
	/// </summary>
	public abstract class DBElementBase : INotifyPropertyChanged, IDisposable
	{
		#region Class Member Declarations
		private static readonly ConcurrentDictionary<Type, Dictionary<long, string>> _firstNamePerValuePerEnumType = new ConcurrentDictionary<Type, Dictionary<long, string>>();
		private readonly CommandifiedMember<bool, DBElementBaseChangeType> _markedForDeletion;
		private readonly CustomProperties _customProperties;
		private readonly List<ErrorLogEntry> _errorLog;
		private bool _createdByDesigner;
		#endregion

		#region Events
		/// <summary>
		/// Raised when a property of this element has changed. The property name is the name of the change type of the change.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when an element contained in this element (directly or deeper) has changed.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;

		/// <summary>
		/// Raised when an element was added to a container of this element (directly or deeper).
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;

		/// <summary>
		/// Raised when an element was removed from a container of this element (directly or deeper).
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DBElementBase"/> class.
		/// </summary>
		protected DBElementBase()
		{
			this._markedForDeletion = new CommandifiedMember<bool, DBElementBaseChangeType>("MarkedForDeletion", DBElementBaseChangeType.MarkedForDeletion, false);
			this._markedForDeletion.ValueChanged += this._markedForDeletion_ValueChanged;
			this._customProperties = new CustomProperties();
			this._errorLog = new List<ErrorLogEntry>();
		}


		#region Class Method Declarations
		/// <summary>
		/// Releases the event subscribers of this element, so it no longer refers to them.
		/// </summary>
		public virtual void Dispose()
		{
			this.PropertyChanged = null;
			this.ContainedElementChanged = null;
			this.ContainedElementAdded = null;
			this.ContainedElementRemoved = null;
		}


		/// <summary>
		/// Marks this element as removed from the model: it's no longer part of its container. Raises PropertyChanged for IsRemoved.
		/// </summary>
		public virtual void MarkElementAsRemoved()
		{
			if(this.IsRemoved)
			{
				return;
			}
			this.IsRemoved = true;
			this.OnPropertyChanged(nameof(IsRemoved));
		}


		/// <summary>
		/// Logs the warning specified in the error log of this element and in the trace output.
		/// </summary>
		/// <param name="message">The warning message.</param>
		/// <param name="source">The source of the warning, e.g. the method which found the problem.</param>
		public void LogWarning(string message, string source)
		{
			this._errorLog.Add(new ErrorLogEntry(null, message, source));
			Trace.TraceWarning("{0}: {1}", source, message);
		}


		/// <summary>
		/// Logs the error specified in the error log of this element and in the trace output.
		/// </summary>
		/// <param name="cause">The exception which caused the error. Can be null.</param>
		/// <param name="message">The error message.</param>
		/// <param name="source">The source of the error, e.g. the method which found the problem.</param>
		public void LogError(Exception cause, string message, string source)
		{
			this._errorLog.Add(new ErrorLogEntry(cause, message, source));
			Trace.TraceError("{0}: {1}{2}", source, message, cause == null ? string.Empty : " (" + cause.Message + ")");
		}


		/// <summary>
		/// Serializes the attributes defined at this level: MarkedForDeletion, written only when set. Derived classes which add attributes
		/// call the base first.
		/// </summary>
		/// <param name="serializer">The serializer to write to. Its writer is positioned inside the start tag of the element.</param>
		protected virtual void SerializeAdditionalAttributes(ISerializer serializer)
		{
			serializer.Writer.WriteOptionalAttributeString("MarkedForDeletion", this.MarkedForDeletion, XmlConvert.ToString(this.MarkedForDeletion));
		}


		/// <summary>
		/// Deserializes the attributes written by <see cref="SerializeAdditionalAttributes"/>. The values are set as initial values: they're not
		/// undoable and raise no events.
		/// </summary>
		/// <param name="reader">The reader, positioned on the element to read the attributes from.</param>
		protected virtual void DeserializeAdditionalAttributes(XmlReader reader)
		{
			this._markedForDeletion.SetInitialValue(reader.GetOptionalAttribute("MarkedForDeletion", s => XmlConvert.ToBoolean(s)));
		}


		/// <summary>
		/// Marks this element as changed for the change type specified: raises PropertyChanged with the name of the change type, unless this
		/// element is being deserialized. Containers use that name to tell listeners what changed.
		/// </summary>
		/// <typeparam name="TChange">The enum type of the change type.</typeparam>
		/// <param name="typeOfChange">The type of change.</param>
		protected void MarkElementAsChanged<TChange>(TChange typeOfChange)
		{
			if(this.Deserializing)
			{
				return;
			}
			this.OnPropertyChanged(GetChangeTypeName(typeOfChange));
		}


		/// <summary>
		/// Raises PropertyChanged for the property specified.
		/// </summary>
		/// <param name="propertyName">Name of the property which changed.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}


		/// <summary>
		/// Performs additional work when a contained element has changed, before the change is passed on. The base implementation does nothing.
		/// </summary>
		/// <param name="e">The event data of the change.</param>
		protected virtual void PerformAdditionalContainedElementChangedWork(ContainedElementActionEventArgs e)
		{
		}


		/// <summary>
		/// Called when a contained element has changed. Performs the additional work and raises ContainedElementChanged.
		/// </summary>
		/// <param name="sender">The element which changed.</param>
		/// <param name="e">The event data of the change.</param>
		protected void OnContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			this.PerformAdditionalContainedElementChangedWork(e);
			this.ContainedElementChanged?.Invoke(sender, e);
		}


		/// <summary>
		/// Called when an element was added to a container of this element. Raises ContainedElementAdded.
		/// </summary>
		/// <param name="sender">The element added.</param>
		/// <param name="e">The event data.</param>
		protected void OnContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementAdded?.Invoke(sender, e);
		}


		/// <summary>
		/// Called when an element was removed from a container of this element. Raises ContainedElementRemoved.
		/// </summary>
		/// <param name="sender">The element removed.</param>
		/// <param name="e">The event data.</param>
		protected void OnContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementRemoved?.Invoke(sender, e);
		}


		/// <summary>
		/// Gets the name of the change type value specified. For a value with several names (aliases) the name declared first is returned, so the
		/// name matches the property it stands for.
		/// </summary>
		private static string GetChangeTypeName<TChange>(TChange typeOfChange)
		{
			var enumType = typeof(TChange);
			if(!enumType.IsEnum)
			{
				return Convert.ToString(typeOfChange);
			}
			var namePerValue = _firstNamePerValuePerEnumType.GetOrAdd(enumType, t =>
				{
					var toReturn = new Dictionary<long, string>();
					foreach(var field in t.GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						var value = Convert.ToInt64(field.GetValue(null));
						if(!toReturn.ContainsKey(value))
						{
							toReturn.Add(value, field.Name);
						}
					}
					return toReturn;
				});
			string name;
			return namePerValue.TryGetValue(Convert.ToInt64(typeOfChange), out name) ? name : typeOfChange.ToString();
		}
		#endregion


		#region Event handlers
		private void _markedForDeletion_ValueChanged(object sender, MemberChangedEventArgs<DBElementBaseChangeType, bool> e)
		{
			this.MarkElementAsChanged(e.TypeOfChange);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of this element as a ContainedElementType value.
		/// </summary>
		protected internal abstract ContainedElementType TypeOfDBElement { get; }


		/// <summary>
		/// Gets the full name of this element, fit for display. The base implementation returns ToString().
		/// </summary>
		public virtual string FullName
		{
			get { return this.ToString(); }
		}


		/// <summary>
		/// Gets the full name of this element as used in xml: ':' separated fragments. The base implementation returns FullName.
		/// </summary>
		public virtual string FullNameForXml
		{
			get { return this.FullName; }
		}


		/// <summary>
		/// Gets the full name of this element as used in xml, including the catalog name. The base implementation returns FullNameForXml.
		/// </summary>
		public virtual string FullNameForXmlWithCatalog
		{
			get { return this.FullNameForXml; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether this element was created by the designer, i.e. isn't present in the database yet.
		/// Raises PropertyChanged for CreatedByDesigner when the value changes.
		/// </summary>
		public virtual bool CreatedByDesigner
		{
			get { return this._createdByDesigner; }
			set
			{
				if(this._createdByDesigner == value)
				{
					return;
				}
				this._createdByDesigner = value;
				if(!this.Deserializing)
				{
					this.OnPropertyChanged(nameof(CreatedByDesigner));
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this element is marked for deletion. A change is undoable and raises PropertyChanged for
		/// MarkedForDeletion.
		/// </summary>
		public virtual bool MarkedForDeletion
		{
			get { return this._markedForDeletion.MemberValue; }
			set { this._markedForDeletion.MemberValue = value; }
		}


		/// <summary>
		/// Gets a value indicating whether this element was marked as removed from the model, see <see cref="MarkElementAsRemoved"/>.
		/// </summary>
		public bool IsRemoved { get; private set; }


		/// <summary>
		/// Gets the custom properties (name-value pairs) of this element.
		/// </summary>
		public CustomProperties CustomProperties
		{
			get { return this._customProperties; }
		}


		/// <summary>
		/// Gets the errors and warnings logged on this element with <see cref="LogError"/> and <see cref="LogWarning"/>. A warning has no Cause.
		/// </summary>
		public IReadOnlyList<ErrorLogEntry> ErrorLog
		{
			get { return this._errorLog; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether this element is being deserialized. While set, changes aren't reported.
		/// </summary>
		protected internal bool Deserializing { get; set; }
		#endregion
	}
}
