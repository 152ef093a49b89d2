/// <summary>
/// Groups of collectable objects; the names match the objects' tags and the save slots.
/// </summary>
public enum ObjectGroup
{
    Crystal,
    Log,
    Rock,
    SmallStone,
    Stick,
    Bush
}
