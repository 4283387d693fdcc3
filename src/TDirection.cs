public enum TDirection
{
    Up,
    Down,
    Left,
    Right,
}
