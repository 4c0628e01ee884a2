using UnityEngine;

/// <summary>
/// The debug page, shown when LoadingMgr.isDebug is on.
/// </summary>
public class UIDebug : MonoBehaviour
{
}
