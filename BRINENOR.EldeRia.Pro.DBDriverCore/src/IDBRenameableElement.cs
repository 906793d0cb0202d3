namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    /// <summary>
    /// Interface which defines functions for DBxElement implementors to signal they're renamable
    /// </summary>
    public interface IDBRenameableElement
    {
        /// <summary>
        /// Gets a value indicating whether this element is renamed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this element is renamed, otherwise, <c>false</c>.
        /// </value>
        bool IsRenamed
        {
            // Implementers decide what counts as renamed; nothing here ties this flag to
            // OriginalName differing from NewName.
            get;
        }

        /// <summary>
        /// Gets the original name.
        /// </summary>
        string OriginalName
        {
            // Together with NewName this gives both names, so a rename can be mapped from the old
            // name to the new one.
            get;
        }

        /// <summary>
        /// Gets the new name.
        /// </summary>
        string NewName
        {
            get;
        }
    }
}
