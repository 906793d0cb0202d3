using System;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core.Xml;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// Tracks the changes made to a meta-data element since it was last synced with the database: a set of change flags
	/// and, for a rename, the original name. The tracked state is stored as attributes of the element's XML start tag.
	/// </summary>
	public class MetaElementChangeTracker
	{
		#region Class Member Declarations
		private readonly int _noChangesValue;
		private readonly int _nameChangedFlag;
		private readonly bool _enabled;
		private int _trackedChangeFlags;
		private string _originalName;
		#endregion

		#region Constants
		private const string FlagsAttributeName = "TrackedChanges";
		private const string OriginalNameAttributeName = "OriginalName";
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="MetaElementChangeTracker"/> class.
		/// </summary>
		/// <param name="noChangesValue">The flags value which means 'no changes'.</param>
		/// <param name="nameChangedFlag">The flag which is set when the name changes.</param>
		/// <param name="enabled">If false, changes aren't tracked.</param>
		public MetaElementChangeTracker(int noChangesValue, int nameChangedFlag, bool enabled)
		{
			_noChangesValue = noChangesValue;
			_nameChangedFlag = nameChangedFlag;
			_enabled = enabled;
			_trackedChangeFlags = noChangesValue;
			_originalName = string.Empty;
		}


		/// <summary>
		/// Tracks a name change. The first original name is kept over several renames; renaming back to the original name
		/// clears the name changed flag.
		/// </summary>
		/// <param name="newName">The new name.</param>
		/// <param name="originalName">The name before this change.</param>
		public void TrackNameChange(string newName, string originalName)
		{
			if(!_enabled)
			{
				return;
			}
			if((_trackedChangeFlags & _nameChangedFlag) != _nameChangedFlag)
			{
				_originalName = originalName ?? string.Empty;
			}
			if(newName == _originalName)
			{
				// back to the original name: not renamed anymore.
				_trackedChangeFlags &= ~_nameChangedFlag;
				_originalName = string.Empty;
				return;
			}
			_trackedChangeFlags |= _nameChangedFlag;
		}


		/// <summary>
		/// Tracks the change flag specified.
		/// </summary>
		/// <param name="flag">The flag to set.</param>
		public void TrackChangeFlag(int flag)
		{
			if(!_enabled)
			{
				return;
			}
			_trackedChangeFlags |= flag;
		}


		/// <summary>
		/// Tracks the change flag specified.
		/// </summary>
		/// <param name="flag">The flag to set.</param>
		public void TrackChangeFlag(MetaElementChangeTrackerFlagsEnum flag)
		{
			this.TrackChangeFlag((int)flag);
		}


		/// <summary>
		/// Determines whether a change has been tracked for the flag(s) specified.
		/// </summary>
		/// <param name="flag">The flag(s) to check.</param>
		/// <returns>true if any of the flags specified is set</returns>
		public bool HasTrackedChangesForFlag(int flag)
		{
			return (_trackedChangeFlags & flag) != 0;
		}


		/// <summary>
		/// Determines whether a change has been tracked for the flag(s) specified, given as a value of an element's change type enum.
		/// </summary>
		/// <param name="flag">The flag(s) to check.</param>
		/// <returns>true if any of the flags specified is set</returns>
		public bool HasTrackedChangesForFlag(Enum flag)
		{
			return this.HasTrackedChangesForFlag(Convert.ToInt32(flag));
		}


		/// <summary>
		/// Resets the tracked changes to 'no changes', and clears the original name.
		/// </summary>
		public void ResetChanges()
		{
			this.ResetChanges(_noChangesValue, string.Empty);
		}


		/// <summary>
		/// Resets the tracked changes to the values specified.
		/// </summary>
		/// <param name="flags">The flags value to set.</param>
		/// <param name="originalName">The original name to set.</param>
		public void ResetChanges(int flags, string originalName)
		{
			_trackedChangeFlags = flags;
			_originalName = originalName ?? string.Empty;
		}


		/// <summary>
		/// Writes the tracked changes as attributes into the start tag the writer is in. Nothing is written when there are no changes.
		/// </summary>
		/// <param name="writer">The writer, positioned inside the element's start tag (before any child element).</param>
		/// <param name="name">The current name of the element; the original name is only written if it differs from it.</param>
		public void SerializeToWriter(XmlWriter writer, string name)
		{
			if(_trackedChangeFlags != _noChangesValue)
			{
				writer.WriteAttributeString(FlagsAttributeName, XmlConvert.ToString(_trackedChangeFlags));
			}
			if(this.HasTrackedChangesForFlag(_nameChangedFlag) && (_originalName != name))
			{
				writer.WriteOptionalAttributeString(OriginalNameAttributeName, _originalName);
			}
		}


		/// <summary>
		/// Reads the tracked changes from the attributes of the element the reader is on. The reader isn't moved.
		/// </summary>
		/// <param name="reader">The reader, positioned on the element's start tag.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			_trackedChangeFlags = reader.GetOptionalAttribute(FlagsAttributeName, s => XmlConvert.ToInt32(s), _noChangesValue);
			_originalName = reader.GetOptionalAttribute(OriginalNameAttributeName, s => s, string.Empty);
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the tracked change flags.
		/// </summary>
		public int TrackedChangeFlags
		{
			get { return _trackedChangeFlags; }
		}

		/// <summary>
		/// Gets the original name of the element if it has been renamed, otherwise an empty string.
		/// </summary>
		public string OriginalName
		{
			get { return _originalName; }
		}
		#endregion
	}
}
