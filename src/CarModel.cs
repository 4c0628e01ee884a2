using UnityEngine;

/// <summary>
/// The car model's component: its interaction animation, and whether the model is shown locked.
/// </summary>
public class CarModel : MonoBehaviour
{
    public bool IsLock;
    bool m_bPlaying;

    public bool IsPlaying
    {
        get
        {
            return m_bPlaying;
        }
    }

    //播放互动动画
    public void PlayHuDong()
    {
        m_bPlaying = true;
    }

    public void StopAnimation()
    {
        m_bPlaying = false;
    }
}
