/// <summary>
/// The two modes for picking friends: sending requests or asking for requests.
/// </summary>
public enum FacebookSelectFriendMode
{
    SendRequest,
    AskForRequest,
}
