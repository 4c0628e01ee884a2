using UnityEngine;

/// <summary>
/// 路面块
/// </summary>
public class RoadItem : MonoBehaviour
{
}
