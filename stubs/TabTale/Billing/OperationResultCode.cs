// Stand-in for the publisher framework's OperationResultCode (billing is not available here).

/// <summary>How a store operation ended.</summary>
public enum OperationResultCode
{
    OK,
    Error
}
