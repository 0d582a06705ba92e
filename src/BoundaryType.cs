// What a Boundary does to the character that hits it.
public enum BoundaryType
{
    BOUNDARY_PILLOW_WALL,
    BOUNDARY_DEATH_WALL,
    BOUNDARY_CLOUD_WALL
}
