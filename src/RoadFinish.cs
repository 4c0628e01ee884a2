using UnityEngine;

/// <summary>
/// 终点路面 赛车碰到即到达终点
/// </summary>
public class RoadFinish : MonoBehaviour
{
}
