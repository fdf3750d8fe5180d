/// <summary>
/// A manager that Managers starts at launch and then waits for until its status reads Started.
/// </summary>
public interface IGameManager
{
    ManagerStatus status { get; }

    void Start_up();
}
