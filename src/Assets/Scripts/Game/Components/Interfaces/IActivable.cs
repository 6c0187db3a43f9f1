/// <summary>
/// Contract for objects that report whether they are activated and can change state.
/// </summary>
interface IActivable
{
    bool IsActivated();
    void ChangeState();
}
