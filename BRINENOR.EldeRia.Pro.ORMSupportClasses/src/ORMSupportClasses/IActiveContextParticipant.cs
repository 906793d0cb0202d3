namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Interface which defines a class which can participate in the Context system, by having an active context to work with
    /// </summary>
    public interface IActiveContextParticipant
    {
        /// <summary>Gets / Sets the ActiveContext</summary>
        Context ActiveContext { get; set;}
    }
}
