/*
 * Drives one racing car each frame. StartPlay reads the car's table speed and drift (the player's
 * car also gets car-model bonuses), adds a start-up speed buff and starts the wheels. Update then
 * lets CarBuff change speed and direction, finishes any drift turn, moves the transform along
 * m_CurMoveDir at CurMoveSpeed and turns the car to face that way. OnUp and OnDown start a drift
 * toward one of the two track directions. Falling below cfg_DieHeight or touching RoadFinish ends
 * the player's race through RaceMgr. Init must come before StartPlay, because InitParams looks up
 * the car table by m_CarId.
 */
using System;
using UnityEngine;

// 玩家小车：沿当前方向前进，点击在两个赛道方向之间漂移
public class CarControl : MonoBehaviour
{
    // 起步加速时间
    const float cfg_StartUpTime = 1.0f;
    // 掉到此高度以下判定死亡
    const float cfg_DieHeight = -10.0f;

    // 赛道的两个方向：Forward 为 -z，Right 为 -x
    static readonly Vector3 vForwardDir = new Vector3(0.0f, 0.0f, -1.0f);
    static readonly Vector3 vRightDir = new Vector3(-1.0f, 0.0f, 0.0f);

    protected Transform m_Trans;
    protected Vector3 m_CurMoveDir = new Vector3(0.0f, 0.0f, -1.0f);
    protected CarState m_eState = CarState.Invalid;
    // 加速带、减速带的效果系数
    protected float m_BuffSpeedAddParam = 1.0f;
    protected float m_BuffSpeedSubParam = 1.0f;

    int m_CarId;
    float m_fMoveSpeed;
    float m_fCurMoveSpeed;
    float m_fDriftControl;

    // 漂移转向
    bool m_bTurning = false;
    float m_fTurnTime;
    Vector3 m_TurnTargetDir;

    CarBuff m_CarBuff = new CarBuff();
    CarRaceTime m_RaceTime = new CarRaceTime();
    CarWheel[] m_Wheels = new CarWheel[0];

    public virtual bool isAI
    {
        get
        {
            return false;
        }
    }

    public bool isDie
    {
        get
        {
            return m_eState == CarState.Die;
        }
    }

    public bool isFly
    {
        get
        {
            return m_eState == CarState.Fly || m_eState == CarState.Springboard;
        }
    }

    public bool isDrifting
    {
        get
        {
            return m_eState == CarState.DriftLeft || m_eState == CarState.DriftRight;
        }
    }

    /// <summary>
    /// The cap is applied on read, so m_fCurMoveSpeed itself may be above MaxSpeed; movement and
    /// the wheels both use this clamped value.
    /// </summary>
    public float CurMoveSpeed
    {
        get
        {
            return Mathf.Min(m_fCurMoveSpeed, MaxSpeed);
        }
    }

    // 漂移半径 = CurMoveSpeed * DriftControl
    public float DriftControl
    {
        get
        {
            return m_fDriftControl;
        }
    }

    // 本局比赛用时
    public float FinishTime
    {
        get
        {
            return m_RaceTime.FinishTime;
        }
    }

    bool isRacing
    {
        get
        {
            // Move, both drifts, Fly and Springboard count as racing; Invalid, Die and Finish stop
            // buffs, turning and movement.
            return m_eState != CarState.Invalid && m_eState != CarState.Die && m_eState != CarState.Finish;
        }
    }

    // 玩家车的速度不超过当前的 CarMgr.PlayerCarMaxSpeed（0 为不限），上限升降时随之升降
    float MaxSpeed
    {
        get
        {
            float fMaxSpeed = CarMgr.GetInstance().PlayerCarMaxSpeed;
            // AI cars are never capped, and a player cap of 0 or below also means no cap.
            return !isAI && fMaxSpeed > 0 ? fMaxSpeed : float.MaxValue;
        }
    }

    void Awake()
    {
        m_Trans = transform;
        m_CarBuff.Init(m_Trans);
        m_RaceTime.Init();
    }

    public void Init(int carId)
    {
        m_CarId = carId;
    }

    public virtual void StartPlay()
    {
        InitParams();
        // Clear first stops every buff and resets race time, so a restarted car keeps nothing from
        // the previous race.
        Clear();
        m_CurMoveDir = vForwardDir;
        m_fCurMoveSpeed = 0;
        // Forcing Invalid first keeps SetState(Move) from being skipped by the same-state check
        // when StartPlay runs again on a car already in Move.
        m_eState = CarState.Invalid;
        SetState(CarState.Move);
        // The start-up buff gets cfg_StartUpTime, 0 and the full move speed; CarBuff.Simulate then
        // changes m_fCurMoveSpeed from its starting 0.
        m_CarBuff.AddBuff(CarBuffType.AddSpeed, cfg_StartUpTime, 0f, m_fMoveSpeed);
        FaceMoveDir();

        m_Wheels = GetComponentsInChildren<CarWheel>(true);
        foreach (CarWheel wheel in m_Wheels)
        {
            // Wheels at a local x above 0 are Right; all others, including x = 0, are Left.
            wheel.Init(m_fCurMoveSpeed, wheel.transform.localPosition.x > 0 ? CarWheelType.Right : CarWheelType.Left);
            wheel.StartTurn();
        }
    }

    public virtual void SetState(CarState eState)
    {
        // Setting the current state again does nothing, so each Enter handler runs once per real
        // change.
        if (m_eState == eState)
        {
            return;
        }

        m_eState = eState;
        switch (m_eState)
        {
            case CarState.DriftLeft:
                EnterDriftLeftState();
                break;
            case CarState.DriftRight:
                EnterDriftRightState();
                break;
            case CarState.Die:
                EnterDieState();
                break;
            case CarState.Finish:
                EnterFinishState();
                break;
        }
    }

    public void Clear()
    {
        m_CarBuff.StopBuff();
        m_RaceTime.Reset();
        m_bTurning = false;
    }

    // 向Forward方向(-z)漂移
    public void OnUp()
    {
        if (CanDriftTo(vForwardDir, CarState.DriftLeft))
        {
            SetState(CarState.DriftLeft);
        }
    }

    // 向Right方向(-x)漂移
    public void OnDown()
    {
        if (CanDriftTo(vRightDir, CarState.DriftRight))
        {
            SetState(CarState.DriftRight);
        }
    }

    protected virtual void Update()
    {
        if (m_eState == CarState.Invalid)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        // After Die or Finish only the race timer below keeps running.
        if (isRacing)
        {
            // Buffs change speed and direction first; SimulateTurn may then snap the direction to
            // the target before the car moves this frame.
            m_CarBuff.Simulate(deltaTime, ref m_fCurMoveSpeed, ref m_CurMoveDir);
            SimulateTurn(deltaTime);

            m_Trans.position += m_CurMoveDir.normalized * CurMoveSpeed * deltaTime;
            FaceMoveDir();

            foreach (CarWheel wheel in m_Wheels)
            {
                wheel.UpdateSpeed(CurMoveSpeed);
            }
        }

        m_RaceTime.Simulate(deltaTime, m_eState);

        // Only the player's car dies by height, and the isDie guard stops EndRace(false) from
        // being called every frame after the fall.
        if (!isAI && !isDie && m_Trans.position.y <= cfg_DieHeight)
        {
            SetState(CarState.Die);
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<RoadFinish>() != null)
        {
            SetState(CarState.Finish);
        }
    }

    // 加速带：SceneObjCoin 在碰撞体所在物体或其父节点上
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!isRacing)
        {
            return;
        }

        SceneObjCoin coin = null;
        // Walks from the collider up through its parents until a SceneObjCoin is found or the root
        // is passed.
        for (Transform trans = other.transform; trans != null && coin == null; trans = trans.parent)
        {
            coin = trans.GetComponent<SceneObjCoin>();
        }

        if (coin != null && coin.Desc.Type == 4)
        {
            // A non-negative AddSpeed is scaled by the add parameter and a negative one by the sub
            // parameter. The buff target is capped at MaxSpeed: for example, speed 10, AddSpeed 5
            // and cap 12 give a target of 12.
            float fAddSpeed = coin.AddSpeed * (coin.AddSpeed >= 0 ? m_BuffSpeedAddParam : m_BuffSpeedSubParam);
            m_CarBuff.AddBuff(CarBuffType.PingPongSpeed, coin.AddTime, m_fMoveSpeed, Mathf.Min(m_fMoveSpeed + fAddSpeed, MaxSpeed), coin.KeepTime);
        }
    }

    protected virtual void EnterDieState()
    {
        StopWheels();
        if (!isAI)
        {
            RaceMgr.Inst.EndRace(false);
        }
    }

    protected virtual void EnterDriftLeftState()
    {
        StartTurn(vForwardDir);
    }

    protected virtual void EnterDriftRightState()
    {
        StartTurn(vRightDir);
    }

    protected virtual void EnterFinishState()
    {
        StopWheels();
        if (!isAI)
        {
            RaceMgr.Inst.EndRace(true);
        }
    }

    protected virtual void InitParams()
    {
        CarDesc desc = Game.TableMgr.GetInstance().GetCarDesc(m_CarId);
        m_fMoveSpeed = desc.speed;
        m_fDriftControl = desc.drift;
        m_BuffSpeedAddParam = 1.0f;
        m_BuffSpeedSubParam = 1.0f;
        if (!isAI)
        {
            // 车模属性加成只作用于玩家的车
            m_fMoveSpeed *= 1 + CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Speed);
            m_fDriftControl *= 1 + CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Drift);
        }
    }

    bool CanDriftTo(Vector3 vTargetDir, CarState eDriftState)
    {
        // A drift can start only from Move or during another drift, never while flying, dead,
        // finished or not started.
        if (m_eState != CarState.Move && !isDrifting)
        {
            return false;
        }
        // Refuses the drift already in progress and any target the car already faces (dot at least
        // 0.9999, within about 0.8 degrees).
        return m_eState != eDriftState && Vector3.Dot(m_CurMoveDir.normalized, vTargetDir) < 0.9999f;
    }

    // 以半径 CurMoveSpeed * DriftControl 转向：转过的弧度 * DriftControl 即为用时
    void StartTurn(Vector3 vTargetDir)
    {
        // The dot product is clamped to [-1, 1] because rounding can push it just outside, and
        // Acos would then return NaN.
        float fCos = Math.Max(-1.0f, Math.Min(1.0f, Vector3.Dot(m_CurMoveDir.normalized, vTargetDir)));
        // From -z to -x is π/2 ≈ 1.571 radians, so with DriftControl 0.5 the turn lasts about
        // 0.785 s.
        m_fTurnTime = Mathf.Acos(fCos) * m_fDriftControl;
        m_TurnTargetDir = vTargetDir;
        m_bTurning = true;
        // A ChangeMoveDir buff that is still running is stopped first, so a drift started mid-turn
        // replaces it and starts from the partly turned direction.
        m_CarBuff.StopBuff(CarBuffType.ChangeMoveDir);
        m_CarBuff.AddBuff(CarBuffType.ChangeMoveDir, m_fTurnTime, m_CurMoveDir, vTargetDir);
    }

    void SimulateTurn(float fDeltaTime)
    {
        if (!m_bTurning)
        {
            return;
        }

        m_fTurnTime -= fDeltaTime;
        if (m_fTurnTime <= 0)
        {
            m_bTurning = false;
            m_CarBuff.StopBuff(CarBuffType.ChangeMoveDir);
            // When time runs out the direction is set exactly to the target, which drops any
            // rounding left by the buff; a drift then returns to Move, while Fly is left as it is.
            m_CurMoveDir = m_TurnTargetDir;
            if (isDrifting)
            {
                SetState(CarState.Move);
            }
        }
    }

    void FaceMoveDir()
    {
        // Yaw comes from Atan2(x, z) in degrees: -z gives 180 and -x gives -90.
        m_Trans.eulerAngles = new Vector3(0.0f, (float)(Math.Atan2(m_CurMoveDir.x, m_CurMoveDir.z) * 180.0 / Math.PI), 0.0f);
    }

    void StopWheels()
    {
        foreach (CarWheel wheel in m_Wheels)
        {
            wheel.StopTurn();
        }
    }
}
