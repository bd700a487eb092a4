/// <summary>
/// Result code that DataManager leaves on a callback object for the last request.
/// </summary>
public enum DataErrorType
{
    Right,
    FindError,
    FindMultipleData,
    UpdateDataError,
    UpdateError,
    RegisterError,
    NotFindData
}
