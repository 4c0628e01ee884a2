using UnityEngine;

public class SceneObjEffect : MonoBehaviour {

    float m_fDelayTime = 0;

    /// <summary>
    /// A delay of zero or less never hides the object, and isFree stays true.
    /// </summary>
    public void StartDelayDestroy(float fDelayTime)
    {
        m_fDelayTime = fDelayTime;
    }

    //姣忓抚鏇存柊
    void Update()
    {
        if (m_fDelayTime > 0)
        {
            m_fDelayTime -= Time.deltaTime;
            // The object hides once the timer reaches zero. It is then left at zero or below, so
            // isFree reports it reusable.
            if (m_fDelayTime <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public bool isFree
    {
        get
        {
            return m_fDelayTime <= 0;
        }
    }
}
