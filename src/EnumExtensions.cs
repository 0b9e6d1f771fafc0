/// <summary>
/// quick access to inforce type
/// </summary>
public enum InforceBusinessType
{
    /// <summary>
    /// Values start at 1, so a default of 0 matches no member.
    /// </summary>
    All = 1,
    UpComingRenewals = 2,
    AllCases = 3
}

/// <summary>
/// quick access to metal tier type
/// </summary>
public enum MetalTierTypeEnum
{
    bronze = 1,
    silver = 2,
    gold = 3,
    platinum = 4
}

/// <summary>
/// Login preference that user used for next login
/// </summary>
public enum PreferenceEnum
{
    FaceId = 1,
    TouchId = 2
}

/// <summary>
/// quick access to state
/// </summary>
public enum StateEnum
{
    /// <summary>
    /// Values are ids, not an ordering; keep them unchanged.
    /// </summary>
    CA = 54,
    NV = 41
}

/// <summary>
/// quick access to underwriter case type
/// </summary>
public enum UnderwriterCaseType
{
    /// <summary>
    /// Values start at 1; 0 matches no member.
    /// </summary>
    All = 1,
    Approved = 2,
    InJeopardy = 3,
    PendingItem = 4
}
