/*
 * Holds one pickup child's transform along with its cached world position and original local
 * angle, and spins it about its local z axis at 180 degrees per second.
 */
using UnityEngine;

public class SceneObjItemDesc
{
    public Vector3 vPos;
    public Vector3 vAngle;
    public Transform Trans;
    const float cfg_fRotateSpeed = 180f;

    public void ResestPos()
    {
        Trans.position = vPos;
    }

    public void ResetAngle()
    {
        Trans.localEulerAngles = vAngle;
    }

    public void RefreshInfo()
    {
        if (Trans != null)
        {
            vPos = Trans.position;
        }
    }

    public void DoRotation(float fDeltaTime)
    {
        Trans.Rotate(0, 0, cfg_fRotateSpeed * fDeltaTime, Space.Self);
    }
}
