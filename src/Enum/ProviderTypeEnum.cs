namespace GARVADEX.BrokerApp.Enum
{
    /// <summary>
    /// CBL search provider type enum
    /// </summary>
    public enum ProviderTypeEnum
    {
        /// <summary>
        /// Doctor is 0, so an unset value reads as Doctor.
        /// </summary>
        Doctor = 0,
        Facility = 1
    }
}
