/*
 * Times a temporary change to a car's speed or move direction. Start records the buff type, the
 * duration and the start and target values. The owner then calls Simulate every frame, passing
 * speed and direction by reference. Each call counts the remaining time down and moves one of them
 * toward the target at a constant rate. isInvail turns true once the buff finishes or Stop is
 * called.
 */
using UnityEngine;

public class BuffDesc 
{
	Vector3 vDescMoveDir = Vector3.zero;
	Vector3 vStartMoveDir = Vector3.zero;

	public float fChangeTime;
	public CarBuffType eType;
	private float fTotalChangeTime;

	private float fDescSpeed;
	private float fStartSpeed;
	private float fKeepTime;
	private int nStage;
	private Transform m_Trans;

	private bool m_bRunning;

	public bool isInvail
	{
		get { return !m_bRunning;}
	}

	public void Start( CarBuffType Type, float ChangeTime,Transform Car, object StartParam, object DescParam ,object OtherParam = null )
	{
		eType = Type ;
		fChangeTime = ChangeTime;
		fTotalChangeTime = ChangeTime;
		m_Trans = Car;

		switch (eType)
		{
			case CarBuffType.AddSpeed:
				// The boxed parameters must hold exactly a float here, or a Vector3 for direction
				// buffs, or the unboxing cast throws.
				fDescSpeed = (float)DescParam;
				fStartSpeed = (float)StartParam;
				break;
			case CarBuffType.ChangeMoveDir:
				vDescMoveDir = (Vector3)DescParam;
				vStartMoveDir = (Vector3)StartParam;
				break;
			case CarBuffType.PingPongSpeed:
				fDescSpeed = (float)DescParam;
				fStartSpeed = (float)StartParam;
				// The ping-pong buff needs time to rise and to fall back, plus the hold time; for
				// example, ChangeTime 1 with OtherParam 0.5 gives 2.5 seconds.
				fChangeTime *= 2;                  
				if (OtherParam != null)
				{
					fChangeTime += (float)OtherParam;
				}
				fKeepTime = OtherParam != null ? (float)OtherParam : 0f;
				// Stage 1 ramps up, 2 holds at the target, 3 ramps back, and 0 means done.
				nStage = 1 ;
				break;
		}

		m_bRunning = true;
	}

	public void Stop()
	{
		m_bRunning = false;
	}

	public void Simulate(float fDeltaTime, ref float Speed, ref Vector3 MoveDir)
	{
		if (m_bRunning)
		{
			if (fChangeTime > 0)
			{
				fChangeTime -= fDeltaTime;
				switch (eType)
				{
					case CarBuffType.AddSpeed:
						SimulateSpeed(fDeltaTime, ref Speed);
						break;
					case CarBuffType.ChangeMoveDir:
						SimulateDir(fDeltaTime, ref MoveDir);
						break;
					case CarBuffType.PingPongSpeed:
						SimulatePingPongSpeed(fDeltaTime, ref Speed);
						if (fChangeTime <= 0)
						{
							// Whatever stage it reached, the speed is forced back to the start
							// value when time runs out.
							Speed = fStartSpeed;
						}
						break;
				}
			}
			else
			{
				// A speed buff stops one call after time runs out, and that call leaves Speed
				// untouched.
				fChangeTime = 0;
				m_bRunning = false;
			}
		}              
	}

	private void SimulateSpeed( float fDeltaTime, ref float Speed )
	{
		// The rate spreads the full difference over the whole duration; for example, start 10 and
		// target 20 over 2 seconds gives 5 per second, so 0.25 in a 0.05-second frame.
		float fSpeedAdd = (fDescSpeed - fStartSpeed) / fTotalChangeTime * fDeltaTime;
		// Snaps to the target once within one step, so the speed never overshoots.
		if( Mathf.Abs(Speed - fDescSpeed) <= Mathf.Abs(fSpeedAdd))
		{
			FinishSpeed(ref Speed);
		}
		else
		{
			Speed += fSpeedAdd;
		}
	}

	private void SimulateDir(float fDeltaTime,ref Vector3 vDir )
	{
		// The last step lands on the target instead of passing it.
		if (fChangeTime <= 0)
		{
			FinishMoveDir(ref vDir);
		}
		else
		{
			vDir += (vDescMoveDir-vStartMoveDir)/fTotalChangeTime*fDeltaTime;
		}
	}

	private void SimulatePingPongSpeed( float fDeltaTime, ref float Speed )
	{
		switch (nStage)
		{
			case 1:
			{
				// A zero duration jumps straight to the target instead of dividing by zero.
				if (fTotalChangeTime <= 0)
				{
					Speed = fDescSpeed;
					nStage = 2;
				}
				else
				{	
					float fSpeedAdd = (fDescSpeed - fStartSpeed) / fTotalChangeTime * fDeltaTime;
					
					if (Mathf.Abs(Speed - fDescSpeed) <= Mathf.Abs(fSpeedAdd))
					{
						Speed = fDescSpeed;
						nStage = 2;
					}
					else
					{
						Speed = Speed + fSpeedAdd;
					}
				}
				break;
			}
			case 2:
			{
				// With no hold time, the next call starts ramping back at once.
				if (fKeepTime <= 0)
				{
					nStage = 3;
				}
				else
				{
					fKeepTime -= fDeltaTime;
					if (fKeepTime <= 0)
						nStage = 3;
				}
				break;
			}
			case 3:
			{
				if (fTotalChangeTime <= 0)
				{
					Speed = fStartSpeed;
					nStage = 0;
				}
				else
				{
					float fSpeedAdd = (fStartSpeed - fDescSpeed) / fTotalChangeTime * fDeltaTime;
				
					if (Mathf.Abs(Speed - fStartSpeed) <= Mathf.Abs(fSpeedAdd))
					{
						Speed = fStartSpeed;
						m_bRunning = false;
						nStage = 0;
					}
					else
					{
						Speed += fSpeedAdd;
					}
				}
				break;
			}
		}
	}

	private void FinishSpeed(ref float Speed )
	{
		Speed = fDescSpeed;
		m_bRunning = false;
	}

	private void FinishMoveDir(ref Vector3 dir )
	{
		dir = vDescMoveDir;
		m_bRunning = false;
	}
}
