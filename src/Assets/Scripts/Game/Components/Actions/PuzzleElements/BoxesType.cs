enum BoxesType
{
    Wood,
    Iron,
}
