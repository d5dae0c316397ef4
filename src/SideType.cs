/// <summary>
/// Side as a sign, -1 or 1; a default value of 0 is neither.
/// </summary>
public enum SideType
{
    Left = -1,
    Right = 1
}
