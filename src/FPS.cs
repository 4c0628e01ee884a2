using UnityEngine;

/// <summary>
/// Frames per second over the last second, logged in debug builds.
/// </summary>
public class FPS : MonoBehaviour
{
    private float m_Time = 0f;
    private int m_Frames = 0;

    void Update()
    {
        m_Time += Time.deltaTime;
        m_Frames++;
        if (m_Time >= 1f)
        {
            Debugger.Log("FPS={0}", m_Frames / m_Time);
            m_Time = 0f;
            m_Frames = 0;
        }
    }
}
