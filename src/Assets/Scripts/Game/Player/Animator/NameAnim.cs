/*
 * Lists animation names in the Player namespace, one member per animation.
 */
namespace Player
{
    [System.Serializable]
    public enum NameAnim
    {
        Annoyed,
        Base,
        Dance,
        FightIdle,
        Focus,
        LookingArround,
        Pointing,
        Succes,
        Uprock,
        Snatch,
        Taunt
    }
}
