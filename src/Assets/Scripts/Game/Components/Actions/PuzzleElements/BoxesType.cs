/// <summary>
/// Names three kinds of box: Wood, Iron and Destroyable.
/// </summary>
enum BoxesType
{
    Wood,
    Iron,
    Destroyable,
}
