namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    /// <summary>
    /// Interface which defines members for DBxElement implementors to signal they're excludable
    /// </summary>
    public interface IExcludable
    {
        /// <summary>
        /// Excludes this instance. In the context of the DBComparer, this means the DBxElement instance is set to MarkedForDeletion=True.
        /// </summary>
        void Exclude();
    }
}
