/// <summary>
/// The new player guide's steps.
/// </summary>
public enum GuideEnum
{
    Guide01,
    Guide02,
    Complete,
}
