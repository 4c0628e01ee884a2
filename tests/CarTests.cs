/*
 * Plays races in the booted game and checks how cars move. The race checks cover the player car's
 * speed, its drifts between track directions, the speed cap, the wheel spin, a speed pad, and the
 * AI cars' turns and deaths. Race tests start a level, an endless run or an AI match through
 * RaceMgr, take cars from CarMgr or by name, step frames with TestGame, and measure movement with
 * Step. The buff and race-time tests call Simulate directly with fixed time steps, so their
 * numbers can be traced exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
    static CarControl Player()
    {
        return CarMgr.GetInstance().PlayerCar;
    }

    /// <summary>Position change of the car over a few frames.</summary>
    static Vector3 Step(CarControl car, int frames = 4)
    {
        // Returns a displacement, not a speed; dividing by the frames' time would give the speed.
        Vector3 from = car.transform.position;
        TestGame.Run(frames);
        return car.transform.position - from;
    }

    [Fact]
    public void PlayerCar_Drives_AndDriftsBetweenTheTrackDirections()
    {
        TestGame.Boot();
        RaceMgr.Inst.StartLevel(1);
        CarControl car = Player();
        CarDesc desc = Game.TableMgr.GetInstance().GetCarDesc(Global.gPlayerData.iCurUsedCarId);
        TestGame.Run(30);
        // Full speed is the table speed raised by the owned models' speed bonus; for example, 10
        // with a 0.15 bonus gives 11.5.
        Assert.Equal(desc.speed * (1 + CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Speed)), car.CurMoveSpeed, 3);
        Vector3 move = Step(car);
        // Straight along -z means more than a unit over four frames and no sideways movement.
        Assert.True(move.z < -1 && Mathf.Abs(move.x) < 0.001f);
        Assert.Equal(-1f, car.transform.forward.z, 3);

        // OnDown turns onto -x on the radius CarAIControl predicts (speed * DriftControl).
        Vector3 start = car.transform.position;
        car.OnDown();
        Assert.True(car.isDrifting);
        Assert.True(TestGame.RunUntil(() => !car.isDrifting, 100, 0.01f));
        Vector3 turn = car.transform.position - start;
        float radius = car.CurMoveSpeed * car.DriftControl;
        // A quarter turn moves the car by one radius along each axis, so both offsets must fall
        // within 10% of speed * DriftControl.
        Assert.InRange(-turn.x, radius * 0.9f, radius * 1.1f);
        Assert.InRange(-turn.z, radius * 0.9f, radius * 1.1f);
        move = Step(car);
        Assert.True(move.x < -1 && Mathf.Abs(move.z) < 0.001f);
        // While heading along -x, OnDown starts no drift; OnUp is what turns the car back to -z.
        car.OnDown();
        Assert.False(car.isDrifting);

        car.OnUp();
        Assert.True(TestGame.RunUntil(() => !car.isDrifting));
        move = Step(car);
        Assert.True(move.z < -1 && Mathf.Abs(move.x) < 0.001f);
    }

    [Fact]
    public void PlayerCarSpeed_FollowsTheMaxSpeedUpAndDown()
    {
        TestGame.Boot();
        // Car 3 runs at 20, above the first endless region's 15
        Global.gPlayerData.iCurUsedCarId = 3;
        RaceMgr.Inst.StartEndless();
        CarControl car = Player();
        TestGame.Run(30);
        // Car 3 runs at 20 and is held to 15 by the region's cap.
        Assert.Equal(15f, car.CurMoveSpeed);
        // A region switch raises the cap, as MapCreatorEndless does
        CarMgr.GetInstance().PlayerCarMaxSpeed = 18f;
        TestGame.Run(1);
        Assert.Equal(18f, car.CurMoveSpeed);
        // One frame's move equals the cap times the frame time, so the cap limits the actual
        // motion and not only the speed figure.
        Assert.Equal(18f * Time.deltaTime, Step(car, 1).magnitude, 3);
        CarMgr.GetInstance().PlayerCarMaxSpeed = 12f;
        TestGame.Run(1);
        Assert.Equal(12f, car.CurMoveSpeed);
        // Above the car's own speed, its own speed
        CarMgr.GetInstance().PlayerCarMaxSpeed = 25f;
        TestGame.Run(1);
        // With the cap at 25, the speed is the car's own 20 with its model bonus.
        Assert.Equal(20f * (1 + CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Speed)), car.CurMoveSpeed, 3);
    }

    [Fact]
    public void CarWheels_TurnWhileTheCarRaces_AndStopAtTheFinish()
    {
        TestGame.Boot();
        GameObject carObj = new GameObject("car");
        GameObject wheelObj = new GameObject("wheel");
        wheelObj.transform.parent = carObj.transform;
        // The wheel is an off-centre child, so its turning shows as a change of its up vector.
        wheelObj.transform.localPosition = new Vector3(1, 0, 0);
        CarWheel wheel = wheelObj.AddComponent<CarWheel>();
        CarControl car = carObj.AddComponent<CarControl>();
        car.Init(1);
        car.StartPlay();
        TestGame.Run(2);
        Vector3 up = wheel.transform.up;
        TestGame.Run(1);
        Assert.True(Vector3.Distance(up, wheel.transform.up) > 0.01f);
        // After Finish, the wheel keeps exactly the orientation it had.
        car.SetState(CarState.Finish);
        up = wheel.transform.up;
        TestGame.Run(2);
        Assert.Equal(up, wheel.transform.up);
    }

    [Fact]
    public void SpeedPadTrigger_RaisesHoldsAndLowersTheSpeed()
    {
        TestGame.Boot();
        RaceMgr.Inst.StartLevel(1);
        CarControl car = Player();
        TestGame.Run(30);
        float speed = car.CurMoveSpeed;
        // The first scene object row of type 4 is used as the speed pad.
        SceneObjDesc row = Game.TableMgr.GetInstance().GetSceneObjDescList().First(d => d.Type == 4);
        GameObject pad = new GameObject("pad");
        GameObject item = new GameObject("item");
        // The test adds no collider itself, so the BoxCollider passed below must come from
        // coin.Init.
        item.tag = "Player";
        item.AddComponent<MeshFilter>();
        item.transform.parent = pad.transform;
        SceneObjCoin coin = pad.AddComponent<SceneObjCoin>();
        coin.Init(row, Vector3.zero);

        // SendMessage calls the car's trigger handler directly, without physics.
        car.gameObject.SendMessage("OnTriggerEnter", item.GetComponent<BoxCollider>());
        TestGame.Run(1);
        Assert.True(car.CurMoveSpeed > speed);
        // The raised speed stays under the map's maximum speed.
        float top = Mathf.Min(speed + coin.AddSpeed, CarMgr.GetInstance().PlayerCarMaxSpeed);
        TestGame.Run(20);
        Assert.Equal(top, car.CurMoveSpeed, 3);
        // KeepTime / 0.05 turns the hold time into frames of 0.05 s each. Running that many frames
        // less 2, on top of the 20 above, must still find the speed at the top.
        TestGame.Run((int)(coin.KeepTime / 0.05f) - 2);
        Assert.Equal(top, car.CurMoveSpeed, 3);
        TestGame.Run(5);
        // Five frames later the speed is on its way down, between the top and the old speed, and
        // 20 more frames bring it back to the old speed.
        Assert.True(car.CurMoveSpeed < top && car.CurMoveSpeed > speed);
        TestGame.Run(20);
        Assert.Equal(speed, car.CurMoveSpeed, 3);
    }

    [Fact]
    public void AIMatch_CreatesAICarsThatDrive_AndTurnAfterRoadContactBeforeATurn()
    {
        TestGame.Boot();
        // A player past match 1 replays it: the AI cars come from match 1's own level row.
        Global.gPlayerData.IMatchMapLevel = 2;
        RaceMgr.Inst.StartAIMatch(1);
        Assert.NotNull(GameObject.Find("AICar1").GetComponent<CarAIControl>());
        // Match 1 has two AI cars, AICar0 and AICar1, and no third.
        Assert.Null(GameObject.Find("AICar2"));
        CarAIControl ai = GameObject.Find("AICar0").GetComponent<CarAIControl>();
        Vector3 move = Step(ai, 30);
        Assert.True(move.z < -1);

        // Contact with the last grid before the first turn: the car turns onto the next direction.
        var grids = RaceMgr.Inst.RoadGrids;
        // The last grid still in the first direction is the one just before the first grid whose
        // dir differs.
        int last = grids.FindIndex(g => g.dir != grids[0].dir) - 1;
        // A Collision built from that grid's road object is sent straight to the handler.
        ai.gameObject.SendMessage("OnCollisionEnter", new Collision(grids[last].roadTrans.gameObject));
        Assert.True(TestGame.RunUntil(() => ai.isDrifting, 400, 0.02f));
        Assert.True(TestGame.RunUntil(() => !ai.isDrifting, 400, 0.02f));
        move = Step(ai);
        Assert.True(move.x < -1 && Mathf.Abs(move.z) < 0.001f);
        // It has turned within the next grid's width.
        float z = ai.transform.position.z;
        // The turn ends inside the next grid: z lies between that grid's position and its position
        // less its width.
        Assert.InRange(z, grids[last + 1].GetPosZ() - grids[last + 1].width, grids[last + 1].GetPosZ());

        // A drift circle's side for a heading straight along -z.
        System.Reflection.MethodInfo vertical = typeof(CarAIControl).GetMethod("GetVerticalDir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // For a heading along -z the side direction is -x, the direction the car turned onto
        // above.
        Assert.Equal(new Vector3(-1, 0, 0), (Vector3)vertical.Invoke(ai, new object[] { new Vector3(0, 0, -1) }));

        // Below y -10 an AI car dies and hides; the race goes on.
        ai.transform.position = new Vector3(0, -11, 0);
        TestGame.Run(1);
        Assert.False(ai.gameObject.activeSelf);
        Assert.True(RaceMgr.Inst.IsPlaying);
    }

    [Fact]
    public void BuffDesc_AddSpeedEndsOnTarget_PingPongRampsHoldsAndReturns()
    {
        BuffDesc buff = new BuffDesc();
        float speed = 0;
        Vector3 dir = Vector3.zero;
        // AddSpeed from 0 to 10 over 1 s rises by 10 per second, so three 0.3 s steps give 9.
        buff.Start(CarBuffType.AddSpeed, 1f, null, 0f, 10f);
        for (int i = 0; i < 3; i++)
        {
            buff.Simulate(0.3f, ref speed, ref dir);
        }
        Assert.Equal(9f, speed, 3);
        buff.Simulate(0.3f, ref speed, ref dir);
        // The fourth step would pass 10, so it stops exactly on 10 and marks the buff ended
        // through isInvail.
        Assert.Equal(10f, speed);
        Assert.True(buff.isInvail);

        speed = 10;
        // PingPong goes from 10 to 20 over 1 s and then holds for 0.5 s: ten 0.1 s steps reach 20,
        // and five more keep it there.
        buff.Start(CarBuffType.PingPongSpeed, 1f, null, 10f, 20f, 0.5f);
        for (int i = 0; i < 10; i++)
        {
            buff.Simulate(0.1f, ref speed, ref dir);
        }
        Assert.Equal(20f, speed, 3);
        for (int i = 0; i < 5; i++)
        {
            buff.Simulate(0.1f, ref speed, ref dir);
        }
        Assert.Equal(20f, speed, 3);
        int steps = 0;
        while (!buff.isInvail && steps < 20)
        {
            buff.Simulate(0.1f, ref speed, ref dir);
            steps++;
        }
        // The way back takes about another second, 10 to 12 steps of 0.1 s, which allows for a
        // step or two of rounding, and it ends on 10.
        Assert.InRange(steps, 10, 12);
        Assert.Equal(10f, speed, 3);
    }

    [Fact]
    public void CarBuff_RestartsARunningPingPong_ButStacksAddSpeed()
    {
        CarBuff buffs = new CarBuff();
        float speed = 10;
        Vector3 dir = Vector3.zero;
        buffs.AddBuff(CarBuffType.PingPongSpeed, 1f, 10f, 20f, 0f);
        buffs.Simulate(0.5f, ref speed, ref dir);
        buffs.AddBuff(CarBuffType.PingPongSpeed, 1f, 10f, 20f, 0f);
        buffs.Simulate(0.1f, ref speed, ref dir);
        // 0.5 s of the first ramp gives 15. After the second AddBuff, another 0.1 s gives 16.
        Assert.Equal(16f, speed, 3);

        speed = 0;
        buffs.StopBuff();
        buffs.AddBuff(CarBuffType.AddSpeed, 1f, 0f, 10f);
        buffs.AddBuff(CarBuffType.AddSpeed, 1f, 0f, 10f);
        buffs.Simulate(0.1f, ref speed, ref dir);
        // Each AddSpeed buff adds 10 per second, and the two stack, so 0.1 s gives 1 + 1 = 2.
        Assert.Equal(2f, speed, 3);
    }

    [Fact]
    public void CarRaceTime_CountsOnlyMovingStates()
    {
        CarRaceTime time = new CarRaceTime();
        foreach (CarState state in System.Enum.GetValues(typeof(CarState)))
        {
            // One second is spent in each CarState value, so a total of 4 means that four of them
            // count as moving.
            time.Simulate(1f, state);
        }
        Assert.Equal(4f, time.FinishTime);
        Assert.True(time.IsFinishRace());
    }
}
