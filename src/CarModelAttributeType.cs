/// <summary>
/// Attribute ids of the car-model table's attType.
/// </summary>
public enum CarModelAttributeType
{
    Speed = 1,
    Drift = 2,
}
