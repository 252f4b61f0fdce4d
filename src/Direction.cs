/// <summary>
/// Four compass directions numbered 0 to 3, plus Any at 4.
/// </summary>
public enum Direction
{
    North = 0,
    South = 1,
    East = 2,
    West = 3,
    Any = 4,
}
