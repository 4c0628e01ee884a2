/// <summary>
/// States of a scene object (SceneObjCoin): Invail is free for re-use.
/// </summary>
public enum SceneObjState
{
    Invail,
    Init,
    Prepare,
    Working,
    Pause,
}
