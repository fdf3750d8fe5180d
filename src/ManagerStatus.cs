/// <summary>
/// Shutdown comes first, so a manager that has not started yet never reads as Started.
/// </summary>
public enum ManagerStatus
{
    Shutdown,
    Started
}
