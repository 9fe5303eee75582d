// Stand-in for the publisher framework's purchase result codes (IAPResult, IABResult; billing is not available here).

/// <summary>How a purchase ended.</summary>
public enum IAPResult
{
    Success,
    Failed
}

/// <summary>The billing result constants, as the store code compares them.</summary>
public class IABResult
{
    public static readonly IAPResult SUCCESS = IAPResult.Success;
}
