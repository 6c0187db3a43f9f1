/// <summary>
/// Contract for objects that report laser contact, with OnLaser and OutLaser callbacks.
/// </summary>
interface ILaserable
{
    bool IsOnLaser();
    void OnLaser();
    void OutLaser();
}
