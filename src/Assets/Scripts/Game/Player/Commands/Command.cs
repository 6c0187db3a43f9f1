/*
 * Delegate types for player commands acting on an Entity, one taking an extra float percent.
 */
namespace Player
{
    public delegate void Command(Entity en);
    public delegate void CommandSequenced(Entity en, float percent);
}
