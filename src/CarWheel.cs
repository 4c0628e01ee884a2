/*
 * Spins a wheel about its local X axis each frame while turning is on, at a rate set from the car
 * speed by Init or UpdateSpeed.
 */
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    private float m_fTurnSpeed;
    private bool isTurning = false;
    private Transform m_Trans;
    private CarWheelType eType;

    private const float cfg_EachTurnDis = 2f;

    public void Init(float Speed, CarWheelType _eType)
    {
        eType = _eType;

        if (eType == CarWheelType.Right)
        {
            transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
        }

        // Example: Speed 2 gives 180 × 2 × 0.3 = 108 degrees per second, negated for left wheels,
        // whose base rotation is flipped. Init must run before StartTurn because Update uses
        // m_Trans.
        m_fTurnSpeed = 180f * Speed * (eType == CarWheelType.Right ? 1 : -1) * 0.3f;

        m_Trans = transform;
    }

    public void UpdateSpeed(float Speed)
    {
        m_fTurnSpeed = 180f * Speed * (eType == CarWheelType.Right ? 1 : -1) * 0.3f;
    }

    public void StartTurn()
    {
        isTurning = true;
    }

    public void StopTurn()
    {
        isTurning = false;
    }

    private void Update()
    {
        if (isTurning)
        {
            m_Trans.Rotate(m_fTurnSpeed * Time.deltaTime, 0, 0, Space.Self);
        }
    }
}
