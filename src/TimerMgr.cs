using UnityEngine;

/// <summary>
/// The game's timer host, kept on the LoadingMgr object for the whole game.
/// </summary>
public class TimerMgr : MonoBehaviour
{
}
