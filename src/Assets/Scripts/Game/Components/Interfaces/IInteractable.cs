/// <summary>
/// Contract for objects that tell whether they can be interacted with and return an action string.
/// </summary>
public interface IInteractable
{
    bool IsInteractable();
    string GetAction();
}
