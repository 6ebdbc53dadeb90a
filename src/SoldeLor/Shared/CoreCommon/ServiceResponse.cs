namespace CoreCommon;

/// <summary>
/// The envelope of every server reply: the data, whether the call succeeded and a message for the user.
/// </summary>
public class ServiceResponse<T>
{
    public T? Data { get; set; }
    public bool Success { get; set; } = true;
    public string Message { get; set; } = string.Empty;
}
