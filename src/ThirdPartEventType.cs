/// <summary>
/// Events sent through ThirdPartEventTool.UnitEvent, under their own names.
/// </summary>
public enum ThirdPartEventType
{
    first_start_loading,
    Start_Loading,
}
