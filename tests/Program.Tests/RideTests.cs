using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using VacuumShaders.CurvedWorld;
using Xunit;
using Object = UnityEngine.Object;

namespace Program.Tests
{
    /// <summary>
    /// The ride (jobs R1-R6, R10, R11, R13, R14): rides started from the menu, steered frame by frame with the
    /// tilt, buttons and touches a player gives.
    /// </summary>
    public class RideTests
    {
        static GameController Ride { get { return GameController.instance; } }
        static PlayerCarControl Bike { get { return GameController.instance.playerObj; } }
        static Vector3 BikeAt { get { return Bike.transform.position; } }

        static void Tilt(float x)
        {
            Play.Do("tilt " + x.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The player tilts the phone toward the line (z) the bike should ride on, every frame, until done.
        /// </summary>
        static bool SteerTo(Func<float> z, Func<bool> done, float seconds)
        {
            return Game.RunUntil(() =>
            {
                Tilt(Mathf.Clamp((BikeAt.z - z()) * 0.2f, -0.45f, 0.45f));
                return done();
            }, seconds);
        }

        static float? s_Lane;

        /// <summary>
        /// The centre of a lane with no car close ahead or beside the bike: the one it is heading for while that
        /// stays free, else the nearest.
        /// </summary>
        static float FreeLane()
        {
            TrafficCar[] cars = Object.FindObjectsOfType<TrafficCar>();
            float[] free = Ride.tracks.Select(t => t.GetCenter())
                .Where(z => !cars.Any(c => Mathf.Abs(c.transform.position.z - z) < 3.5f && c.transform.position.x > BikeAt.x - 15f && c.transform.position.x < BikeAt.x + 150f))
                .ToArray();
            if (!s_Lane.HasValue || !free.Contains(s_Lane.Value))
                s_Lane = free.OrderBy(z => Mathf.Abs(z - BikeAt.z)).DefaultIfEmpty(BikeAt.z).First();
            return s_Lane.Value;
        }

        /// <summary>
        /// Rides on free lanes until a car (an oncoming one, if asked) is on the road ahead.
        /// </summary>
        static TrafficCar FirstCarAhead(bool oncoming)
        {
            TrafficCar car = null;
            Assert.True(SteerTo(FreeLane, () => (car = Object.FindObjectsOfType<TrafficCar>().FirstOrDefault(c => (c.backward || !oncoming) && c.transform.position.x > BikeAt.x + 100f)) != null, 10f), "no car came");
            return car;
        }

        /// <summary>
        /// The line beside the car, on its side toward the middle of the road, that passes it within a near miss.
        /// </summary>
        static float Beside(TrafficCar car)
        {
            float side = car.transform.position.z > 0f ? -1f : 1f;
            return car.transform.position.z + side * (car.carCollider.bounds.extents.z + Bike.carCollider.bounds.extents.z + 0.5f);
        }

        static void Leave()
        {
            Play.Do("touch pauseButton");
            Play.Do("touch menuButton");
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "MainMenu" && MenuController.instance != null && GameObject.Find("Loader") == null, 30f), "the ride did not leave for the menu");
        }

        // ---- R1 ----

        [Fact]
        public void EachModeStartsItsRideFromTheMenuAndLeavesForIt()
        {
            Fresh.Run(EachMode);
        }

        static void EachMode()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            Play.Wait(1f);
            Play.Do("tap DailyQuest.PlayDailyQuest");
            Assert.True(Game.RunUntil(() => Ride != null && Ride.GameStarted, 60f), "the daily race did not start");
            DailyQuestRaceInfo daily = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo;
            Started(Game.RideScenes[daily.stageMapId], DailyQuestsManager.GetDailyQuestMissionInfo().carId, daily.twoWay, true);
            Assert.InRange(Ride.gameTime, daily.stageStartingTime - 3f, daily.stageStartingTime);
            Leave();

            foreach (Global.PlayModeType mode in new[] { Global.PlayModeType.one_line, Global.PlayModeType.two_line, Global.PlayModeType.time_challenge, Global.PlayModeType.free_mode })
            {
                Play.StartRide(mode);
                bool twoWay = mode == Global.PlayModeType.two_line || mode == Global.PlayModeType.free_mode;
                Started("Hawaii_Final", CarsData.instance.cars[PlayerPrefs.GetInt("car", 0)].name, twoWay, mode == Global.PlayModeType.time_challenge);
                // the lives show in the modes a crash can end
                Assert.Equal(twoWay, GameInterface.instance.heartBits.transform.parent.gameObject.activeSelf);
                Assert.Equal(60f, Bike.gears[0].minVel);
                Assert.Equal(220f, Bike.MaxSpeed);
                Leave();
            }

            // a story stage from the map's pin and the stage panel's play button
            Play.Do("tap MenuController.OpenStageSelect");
            Play.Wait(1f);
            Play.Do("touch Stage0");
            Play.Wait(0.6f);
            Play.Do("touch ButtonPlayStage");
            Assert.True(Game.RunUntil(() => Ride != null && Ride.GameStarted, 60f), "the story stage did not start");
            Assert.True(Global.isStoryMode);
            Started("Hawaii_Final", CarsData.instance.cars[PlayerPrefs.GetInt("car", 0)].name, false, true);
            Assert.InRange(Ride.gameTime, 55f, 60f);
            Leave();
        }

        static void Started(string scene, string bike, bool twoWay, bool timed)
        {
            Assert.Equal(scene, EngineHost.ActiveSceneName);
            Assert.Equal(bike, Bike.carName);
            // the rolling start has handed the bike over
            Assert.False(Ride.startCar.activeSelf);
            Assert.Null(Bike.transform.parent);
            Assert.True(Bike.isMoving);
            Assert.Equal(twoWay, Ride.tracks[0].backward && Ride.tracks[1].backward);
            Assert.False(Ride.tracks[2].backward || Ride.tracks[3].backward);
            Assert.Equal(timed, GameInterface.instance.timeText.gameObject.activeSelf);
            float x = BikeAt.x;
            Play.Wait(1f);
            Assert.True(BikeAt.x > x + 20f && Ride.distanceTravelled > 10f, "the bike did not ride on");
        }

        // ---- R2 ----

        [Fact]
        public void RoadBlocksPassedAreLaidAheadTheLanesFollowTheLineWidthAndTheRoadBendsUntilARestart()
        {
            Fresh.Run(Road);
        }

        static void Road()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            Assert.Equal(Ride.carCamera.transform, CurvedWorldBend.Pivot);
            // the suburbs' line width (4.6) spreads the five lines: lane 0 on the left, lane 3 on the right
            Assert.Equal(6.9f, Ride.tracks[0].GetCenter(), 3);
            Assert.Equal(-2.3f, Ride.tracks[2].GetCenter(), 3);
            // laid at the start: four blocks of 100 from x = 0; past two of their triggers, two more are sent ahead
            Assert.True(SteerTo(FreeLane, () => BikeAt.x > 160f, 10f));
            float[] laid = Object.FindObjectsOfType<RoadBlock>().Select(b => b.transform.position.x).ToArray();
            float under = laid.Where(x => Mathf.Abs(x - BikeAt.x) <= 50f).Single();
            for (int i = 1; i <= 3; i++)
                Assert.Contains(laid, x => Mathf.Abs(x - (under + 100f * i)) < 0.01f);

            // the road bends toward a bend drawn from the curved_world table, steadily, then a restart straightens it
            Assert.True(SteerTo(FreeLane, () => CurvedWorldBend.Amount != Vector3.zero, 40f), "the road never bent");
            Vector3 a = CurvedWorldBend.Amount;
            SteerTo(FreeLane, () => false, 1f);
            Vector3 b = CurvedWorldBend.Amount;
            SteerTo(FreeLane, () => false, 1f);
            Vector3 c = CurvedWorldBend.Amount;
            Assert.True(b != a && Vector3.Distance(c - b, b - a) < 0.01f, "the bend did not move steadily");
            Assert.InRange(Mathf.Max(Mathf.Abs(c.x), Mathf.Abs(c.y)), 0f, 3f);
            Play.Do("touch pauseButton");
            Play.Do("touch restartButton");
            Assert.Equal(Vector3.zero, CurvedWorldBend.Amount);
            Assert.True(Game.RunUntil(() => Ride != null && Ride.GameStarted, 30f), "the restarted ride did not start");
            Assert.Equal(Vector3.zero, CurvedWorldBend.Amount);
        }

        // ---- R3 ----

        [Fact]
        public void TrafficSpawnsInAFreeLaneAheadChangesLanesAndIsRemovedBehindTheBike()
        {
            Fresh.Run(Traffic);
        }

        static void Traffic()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            TrafficCar car = null;
            float spawnedAhead = 0f;
            Assert.True(SteerTo(FreeLane, () =>
            {
                car = Object.FindObjectsOfType<TrafficCar>().FirstOrDefault(c => c.backward);
                if (car != null)
                    spawnedAhead = car.transform.position.x - BikeAt.x;
                return car != null;
            }, 10f), "no oncoming car came");
            // spawned 150 m on at least, in the middle of one of the oncoming lanes
            Assert.True(spawnedAhead >= 1.33f * 150f - 1f, "spawned " + spawnedAhead + " ahead");
            Assert.InRange(car.trackIndex, 0, 1);
            Assert.Equal(Ride.tracks[car.trackIndex].GetCenter(), car.transform.position.z, 3);

            // told to change lanes (as the police horn tells the car ahead), it moves to the other oncoming lane
            int from = car.trackIndex;
            car.TryChangeTrack();
            Assert.True(SteerTo(FreeLane, () => car.trackIndex != from, 3f), "the car did not change lanes");
            Assert.Equal(1 - from, car.trackIndex);
            Assert.InRange(car.transform.position.z - Ride.tracks[car.trackIndex].GetCenter(), -0.5f, 0.5f);

            // once the bike has passed it, it is gone
            float lastX = 0f;
            Assert.True(SteerTo(FreeLane, () =>
            {
                if (car == null)
                    return true;
                lastX = car.transform.position.x;
                return false;
            }, 10f), "the car was not removed");
            Assert.True(lastX < BikeAt.x, "removed ahead of the bike");
            Assert.Empty(Debug.Exceptions);
        }

        [Fact]
        public void TrafficKeepsSpawningAsARaisedChanceRunsOut()
        {
            Fresh.Run(RaisedChance);
        }

        static void RaisedChance()
        {
            Play.Boot();
            // a downloaded traffic table: after a one-line sedan, the sedan's chance is 500 for the next car, else 50
            string table = Path.Combine(Application.persistentDataPath, "raised.tsv");
            File.WriteAllText(table, File.ReadAllText(Path.Combine(Application.persistentDataPath, "traffic.tsv")).Replace("\n0\t50\t0\t50\t", "\n0\t50\t1\t500\t"));
            InGameTSVManager.instance.GenerateTrafficData("file://" + table);
            Play.Wait(0.5f);
            Play.StartRide(Global.PlayModeType.one_line);
            Assert.Equal(500f, InGameTSVManager.instance.GetSpawnChanceMod(0));
            SteerTo(FreeLane, () => false, 30f);
            Assert.Empty(Debug.Exceptions);
        }

        // ---- R4 ----

        [Fact]
        public void TiltSteersAndTheBrakeSlowsTheAutoAcceleratingBike()
        {
            Fresh.Run(TiltAndBrake);
        }

        static void TiltAndBrake()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            float z = BikeAt.z;
            Tilt(-0.3f);
            Play.Wait(0.5f);
            Assert.True(BikeAt.z > z + 0.5f, "tilting left did not steer left");
            z = BikeAt.z;
            Tilt(0.3f);
            Play.Wait(0.5f);
            Assert.True(BikeAt.z < z - 0.5f, "tilting right did not steer right");
            Tilt(0f);

            // with no throttle to hold, the bike speeds up by itself; the brake slows it and lights the back
            float speed = Bike.currentSpeed;
            Play.Wait(0.5f);
            Assert.True(Bike.currentSpeed > speed);
            speed = Bike.currentSpeed;
            Play.Do("hold brakeButton");
            Play.Wait(0.5f);
            Assert.True(Bike.currentSpeed < speed - 5f, "the brake did not slow the bike");
            Assert.True(Bike.lightsBack.activeSelf);
            Play.Do("release brakeButton");
            speed = Bike.currentSpeed;
            Play.Wait(0.5f);
            Assert.True(Bike.currentSpeed > speed);
            Assert.False(Bike.lightsBack.activeSelf);
        }

        [Fact]
        public void OnAPhoneWithoutAGyroscopeTheAccelerometerSteers()
        {
            Fresh.Run(NoGyroscope);
        }

        static void NoGyroscope()
        {
            SystemInfo.supportsGyroscope = false;
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            float z = BikeAt.z;
            Tilt(-0.3f);
            Play.Wait(0.5f);
            Assert.True(BikeAt.z > z + 0.5f, "tilting left did not steer left");
        }

        [Fact]
        public void ADragOnTheSwipeAreaSteersAndLettingGoStraightensUp()
        {
            Fresh.Run(Swipe);
        }

        static void Swipe()
        {
            Play.Boot();
            // swipe steering, as the options saved it
            PlayerPrefs.SetInt("steering", 2);
            Play.StartRide(Global.PlayModeType.one_line);
            GameObject swipe = GameInterface.instance.swipe;
            Assert.True(swipe.activeSelf);
            Assert.False(GameInterface.instance.leftArrow.activeSelf);

            Camera camera = MultiTouchManager.instance.interfaceCamera;
            // the upper part of the area, clear of the big brake button below it
            Vector3 viewport = camera.WorldToViewportPoint(swipe.transform.position + new Vector3(0f, 50f, 0f));
            Vector2 start = new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
            Finger(start, TouchPhase.Began);
            float z = BikeAt.z;
            for (int i = 0; i < 10; i++)
                Finger(new Vector2(start.x + 60f, start.y), TouchPhase.Moved);
            Assert.True(Bike.turnValue > 0f);
            Assert.True(BikeAt.z < z - 0.5f, "dragging right did not steer right");

            // the finger lifts: the bike turns back to straight
            Play.Wait(0.5f);
            Assert.Equal(0f, Bike.turnValue);
            z = BikeAt.z;
            Play.Wait(0.3f);
            Assert.Equal(z, BikeAt.z, 2);

            // the big brake button covers the right half of the screen, after a pause as before it
            BoxCollider brake = GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>();
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(MultiTouchManager.instance.rightBottom.x, brake.bounds.max.x, 1);
                Assert.Equal((MultiTouchManager.instance.leftTop.x + MultiTouchManager.instance.rightBottom.x) / 2f, brake.bounds.min.x, 1);
                Play.Do("touch pauseButton");
                Play.Do("touch resumeButton");
                Assert.True(Game.RunUntil(() => !Ride.isPaused, 2f), "the ride did not resume");
            }
        }

        static void Finger(Vector2 position, TouchPhase phase)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase });
            EngineHost.Step();
        }

        // ---- R5 ----

        [Fact]
        public void ANearMissOfAnOncomingCarScoresItsPointsWithAFloatingText()
        {
            Fresh.Run(NearMissPoints);
        }

        static void NearMissPoints()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            TrafficCar car = FirstCarAhead(true);
            float score = 0f, riding = 0f;
            Assert.True(SteerTo(() => Beside(car), () =>
            {
                if (Bike.overTaked > 0 || Ride.gameOver)
                    return true;
                riding = Ride.score - score;
                score = Ride.score;
                return false;
            }, 8f), "the car was never passed");
            Assert.False(Ride.gameOver);
            Assert.Equal(1, Bike.overTaked);
            // an oncoming car's near miss: 400 points (the score table's over_take_o) on top of a frame's riding score
            Assert.InRange(Ride.score - score - 400f, 0f, 1.5f * riding);
            FloatingText text = Object.FindObjectsOfType<FloatingText>().Single();
            Assert.Equal("pointsFloatingText(Clone)", text.name);
            Assert.Equal("+ 400", text.textMesh.text);
            // riding on the oncoming side over 100 km/h scores too, and the interface shows it
            Assert.True(Ride.over100Time > 0f && Ride.oppositeDirectionTime > 0f);
            Assert.Equal(((int)Ride.score).ToString(), GameInterface.instance.statTexts[1].text);
        }

        [Fact]
        public void SpeedingOneWheelAndTheWrongWayShowTheirStatsAndAllEndWithoutAFault()
        {
            Fresh.Run(ThreeStats);
        }

        static void ThreeStats()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            // the lane on one side (the oncoming lanes are 0 and 1) whose nearest car ahead is furthest off
            Func<int, Func<float>> side = first => () => Ride.tracks.Skip(first).Take(2).Select(t => t.GetCenter()).OrderBy(z => Object.FindObjectsOfType<TrafficCar>()
                .Where(c => Mathf.Abs(c.transform.position.z - z) < 3.5f && c.transform.position.x > BikeAt.x - 15f)
                .Select(c => c.transform.position.x).DefaultIfEmpty(float.MaxValue).Min()).Last();
            Assert.True(SteerTo(side(2), () => Ride.over100TimeCurr > 0.5f && Ride.oppositeDirectionTimeCurr == 0f, 10f), "the bike did not speed");
            Play.Do("touch hornButton");
            // on one wheel onto the wrong side: the third stat pushes the first (over 100) out
            Assert.True(SteerTo(side(0), () => Ride.oppositeDirectionTimeCurr > 0.3f, 1.5f), "the bike did not ride the wrong way");
            Assert.True(OneWheelDrivingButton.IsOnOneWheel);
            // the one-wheel ride ends, the bike goes back to its side, then brakes under 100 km/h
            Assert.True(SteerTo(side(0), () => !OneWheelDrivingButton.IsOnOneWheel, 3f));
            Assert.True(SteerTo(side(2), () => BikeAt.z < 0f && Ride.oppositeDirectionTimeCurr == 0f, 3f), "the bike did not go back");
            Play.Do("hold brakeButton");
            Assert.True(SteerTo(side(2), () => Ride.over100TimeCurr == 0f || Ride.gameOver, 5f), "the brake did not slow the bike");
            Play.Wait(0.2f);
            Assert.False(Ride.gameOver);
            Assert.Empty(Debug.Exceptions);
        }

        [Fact]
        public void ADailyRaceAfterANightRideRidesUnderItsOwnSkyAndShowsItsNearMissCashUndoubled()
        {
            Fresh.Run(NearMissCash);
        }

        static void NearMissCash()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            Play.StartRide(Global.PlayModeType.one_line, Global.SceneType.night_city);
            Leave();
            Play.Wait(1f);
            // the day's first race is drawn on the suburbs
            Play.Do("tap DailyQuest.PlayDailyQuest");
            Assert.True(Game.RunUntil(() => Ride != null && Ride.GameStarted, 60f), "the daily race did not start");
            Assert.Equal("Hawaii_Final", EngineHost.ActiveSceneName);
            Assert.StartsWith("suburbs_sky_", Ride.SkyRenderer.sharedMaterial.name);
            Assert.Null(GameObject.Find("moon(Clone)"));
            // on a two-way road, a car coming the other way; else one to catch up with
            TrafficCar car = FirstCarAhead(Ride.tracks[0].backward);
            Assert.True(SteerTo(() => Beside(car), () => Bike.overTaked > 0 || Ride.gameOver, 12f), "the car was never passed");
            Assert.False(Ride.gameOver);
            FloatingText text = Object.FindObjectsOfType<FloatingText>().Single();
            Assert.Equal("cashFloatingText(Clone)", text.name);
            Assert.Equal("+ " + Global.dailyReward, text.textMesh.text);
            Assert.Equal(Global.dailyReward.ToString(), GameInterface.instance.statTexts[5].text);
        }

        // ---- R6 ----

        [Fact]
        public void TheBikeIsAsNarrowAsItsTableSaysAndRidesStraightOnBetweenTheLanesCars()
        {
            Fresh.Run(RideStraightOn);
        }

        static void RideStraightOn()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            Vector3 size = Bike.carCollider.bounds.size;
            Assert.Equal(1f, size.z, 3);
            Assert.Equal(2f, size.y, 3);
            Play.Wait(30f);
            Assert.Equal(0, Ride.crashes);
            Assert.True(Ride.distanceTravelled > 1200f, "the bike rode " + Ride.distanceTravelled);
        }

        [Fact]
        public void SteeringIntoAnOncomingCarCostsALifeAndTheBikeRestartsBlinking()
        {
            Fresh.Run(LoseALife);
        }

        static void LoseALife()
        {
            Play.Boot();
            // a bike with one extra life bought
            CarsData.carsInfo[0].totalLives = 2;
            CarsData.carsInfo[0].Save();
            Play.StartRide(Global.PlayModeType.two_line);
            Assert.Equal("2", GameInterface.instance.statTexts[6].text);
            // riding, the camera holder shakes
            Transform holder = Bike.cameraHolder;
            Quaternion turned = holder.localRotation;
            EngineHost.Step();
            Assert.NotEqual(turned, holder.localRotation);
            TrafficCar car = FirstCarAhead(true);
            Assert.True(SteerTo(() => car == null ? BikeAt.z : car.transform.position.z, () => !Bike.isMoving, 8f), "the bike did not crash");
            Assert.False(Ride.gameOver);
            Assert.Equal(1, PlayerCarControl.Life_amount);
            Assert.True(GameInterface.instance.heartBreaks.activeSelf);
            Assert.Equal(ShakeCam.NoiseType.None, holder.GetComponent<ShakeCam>().type);
            Assert.Equal(Quaternion.identity, holder.localRotation);

            // three seconds on the bike is put back on the road, blinking and passing through traffic
            Assert.True(Game.RunUntil(() => Bike.isMoving, 3.5f), "the bike was not put back");
            Assert.Equal(0f, BikeAt.z);
            Assert.Equal(Bike.gears[0].minVel, Bike.currentSpeed, 0);
            Assert.True(Bike.carCollider.isTrigger);
            Assert.Equal(ShakeCam.NoiseType.Dual, holder.GetComponent<ShakeCam>().type);
            Play.Wait(2f);
            Assert.False(Bike.carCollider.isTrigger);
            Assert.Equal("1", GameInterface.instance.statTexts[6].text);
        }

        [Fact]
        public void ACrashOnTheLastLifeEndsTheRideWithAShakeAndOffersARevive()
        {
            Fresh.Run(LastLife);
        }

        static void LastLife()
        {
            Play.Boot();
            // a free ride: lives, as on a two-line road
            Play.StartRide(Global.PlayModeType.free_mode);
            TrafficCar car = FirstCarAhead(true);
            Transform camera = Ride.carCamera.transform;
            Vector3 before = camera.localPosition;
            Assert.True(SteerTo(() => car == null ? BikeAt.z : car.transform.position.z, () =>
            {
                if (Ride.gameOver)
                    return true;
                before = camera.localPosition;
                return false;
            }, 8f), "the bike did not crash");
            Assert.NotNull(camera.GetComponent<Shake>());
            Vector3 shaken = camera.localPosition;
            EngineHost.Step();
            Assert.NotEqual(shaken, camera.localPosition);
            // the shake is over: the camera is back where it was, and the shake gone
            Play.Wait(1f);
            Assert.Null(camera.GetComponent<Shake>());
            Assert.True(Vector3.Distance(before, camera.localPosition) < 0.0001f);
            Assert.True(GameInterface.instance.reviveWindow.gameObject.activeSelf);
        }

        [Fact]
        public void RidingIntoTheBarrierCrashesAndPutsTheBikeBackWithoutEndingAOneLineRide()
        {
            Fresh.Run(Barrier);
        }

        static void Barrier()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            // off the left side of the road, past the curb
            Assert.True(SteerTo(() => 12f, () => !Bike.isMoving, 3f), "the bike did not hit the barrier");
            Assert.InRange(BikeAt.z, 9.2f, 10f);
            Assert.Equal(1, Ride.crashes);
            Assert.False(Ride.gameOver);
            Tilt(0f);
            Assert.True(Game.RunUntil(() => Bike.isMoving, 3.5f), "the bike was not put back");
            Assert.Equal(0f, BikeAt.z);
            Play.Wait(0.5f);
            Assert.Equal(1, Ride.crashes);
            Assert.True(Bike.currentSpeed > Bike.gears[0].minVel);
        }

        // ---- R10 ----

        [Fact]
        public void OneWheelRidesUntilTheBrakeThenCountsItsDistanceAndCoolsDown()
        {
            Fresh.Run(OneWheel);
        }

        static void OneWheel()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            // too slow: the touch does nothing
            Assert.True(Bike.currentSpeed < 100f);
            Play.Do("touch hornButton");
            Assert.False(OneWheelDrivingButton.IsOnOneWheel);

            Assert.True(SteerTo(FreeLane, () => Bike.currentSpeed > 105f, 5f));
            Play.Do("touch hornButton");
            Assert.True(OneWheelDrivingButton.IsOnOneWheel);
            Assert.True(Bike._Animator.GetBool("Stand"));
            float from = BikeAt.x;
            SteerTo(FreeLane, () => false, 0.5f);

            // braking puts the front wheel down; the distance on one wheel counts
            Play.Do("hold brakeButton");
            Assert.True(Game.RunUntil(() => !OneWheelDrivingButton.IsOnOneWheel, 1.5f), "braking did not end the one-wheel ride");
            Play.Do("release brakeButton");
            Assert.False(Bike._Animator.GetBool("Stand"));
            Assert.InRange(OneWheelDrivingButton.s_DistanceTravelled, 0.9f * (BikeAt.x - from) / 1.33f - 30f, (BikeAt.x - from) / 1.33f);
            Assert.True(OneWheelDrivingButton.s_SpeedingTime > 0f);
            Assert.True(OneWheelDrivingButton.TotalMoney > 0);

            // cooling down: a touch does nothing
            Play.Wait(0.5f);
            Play.Do("touch hornButton");
            Assert.False(OneWheelDrivingButton.IsOnOneWheel);
        }

        // ---- R11 ----

        [Fact]
        public void EscapePausesTheRideAndResumeCountsThreeTwoOneThenRestartLoadsTheSameRoad()
        {
            Fresh.Run(PauseResumeRestart);
        }

        static void PauseResumeRestart()
        {
            // a player past the menu tutorial (while it runs, Escape in a ride does not pause)
            PlayerPrefs.SetInt("MenuTutorialProgress", 2);
            PlayerPrefs.Save();
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            Play.Do("key Escape");
            GameInterface gi = GameInterface.instance;
            Assert.True(gi.pauseWindow.activeSelf && Ride.isPaused);
            Assert.False(gi.pauseButton.activeSelf);
            float x = BikeAt.x;
            Play.Wait(1f);
            Assert.Equal(x, BikeAt.x);

            Play.Do("touch resumeButton");
            Assert.False(gi.pauseWindow.activeSelf);
            Assert.True(gi.countingObjects[0].activeSelf && Ride.isPaused);
            Play.Wait(0.55f);
            Assert.True(gi.countingObjects[1].activeSelf && !gi.countingObjects[0].activeSelf);
            Assert.True(Game.RunUntil(() => !Ride.isPaused, 1.1f), "the count did not end the pause");
            Assert.True(gi.pauseButton.activeSelf);
            Play.Wait(0.5f);
            Assert.True(BikeAt.x > x + 10f);

            // restart: back through the loader to the same location's road, a new ride
            int races = Global.RacesPlayed;
            Play.Do("touch pauseButton");
            Play.Do("touch restartButton");
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "loader_scene", 5f));
            Assert.True(Game.RunUntil(() => Ride != null && Ride.GameStarted, 30f), "the restarted ride did not start");
            Assert.Equal("Hawaii_Final", EngineHost.ActiveSceneName);
            Assert.Equal(races + 1, Global.RacesPlayed);
        }

        [Fact]
        public void TheInRideOptionsSwitchToButtonsAndManualThrottle()
        {
            Fresh.Run(Options);
        }

        static void Options()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            GameInterface gi = GameInterface.instance;
            Assert.False(gi.leftArrow.activeSelf || gi.throttleButton.gameObject.activeSelf);
            Play.Do("touch pauseButton");
            Play.Do("touch optionsButton");
            Assert.True(gi.optionWindow.activeSelf);
            Play.Do("touch ToggleSteering");
            Play.Do("touch ToggleAcceleration");
            Play.Do("touch backButton");
            Assert.Equal(1, PlayerPrefs.GetInt("steering", 0));
            Assert.Equal(1, PlayerPrefs.GetInt("acceleration", 0));
            Assert.True(Game.RunUntil(() => !Ride.isPaused, 2f), "the ride did not resume");
            Assert.True(gi.leftArrow.activeSelf && gi.rightArrow.activeSelf && gi.throttleButton.gameObject.activeSelf);

            // manual throttle: the bike slows until the throttle is held
            float speed = Bike.currentSpeed;
            Play.Wait(0.5f);
            Assert.True(Bike.currentSpeed < speed);
            Play.Do("hold throttleButton");
            speed = Bike.currentSpeed;
            Play.Wait(0.5f);
            Assert.True(Bike.currentSpeed > speed + 5f, "the throttle did not speed the bike up");

            // the right arrow turns the bike right while held, and it straightens up when let go
            float z = BikeAt.z;
            Play.Do("hold rightArrow");
            Play.Wait(0.4f);
            Assert.True(Bike.turnValue > 0f && BikeAt.z < z - 0.5f, "the right arrow did not steer right");
            Play.Do("release rightArrow");
            Play.Wait(0.5f);
            Assert.Equal(0f, Bike.turnValue);
        }

        // ---- R13 ----

        [Fact]
        public void TheEngineSoundGetsTheBikesRpmAndTheMusicAndEffectsTheirVolumes()
        {
            Fresh.Run(EngineSound);
        }

        static void EngineSound()
        {
            // the music and sound volumes, as the options sliders saved them
            PlayerPrefs.SetFloat("musicValue", 0.3f);
            PlayerPrefs.SetFloat("soundValue", 0.8f);
            PlayerPrefs.Save();
            Play.Boot();
            Play.StartRide(Global.PlayModeType.one_line);
            Fabric.EventManager.EventState engine = Fabric.EventManager.Instance.Events["V8"];
            Assert.True(engine.IsPlaying);
            Assert.Equal(0.8f, engine.Volume);
            // the rpm follows the bike's gear and speed
            float rpm = engine.Parameters["rpm"];
            Assert.True(Game.RunUntil(() => Bike.GetCurrentGear() > 1, 5f));
            Assert.Equal(Bike.CurrentRPM, engine.Parameters["rpm"]);
            Assert.NotEqual(rpm, engine.Parameters["rpm"]);
            Assert.InRange(engine.Parameters["rpm"], 1000f, 5000f);

            Play.Do("touch pauseButton");
            Assert.False(engine.IsPlaying);
            Play.Do("touch resumeButton");
            Assert.True(Game.RunUntil(() => !Ride.isPaused, 2f));
            Assert.True(engine.IsPlaying);

            // the gameplay music plays at the music volume, the menu's does not; the effects at the sound volume
            SoundManager sound = SoundManager.instance;
            AudioSource[] sources = sound.gameObject.GetComponents<AudioSource>();
            AudioSource music = sources.Single(a => sound.gamePlayMusicAudioClips.Contains(a.clip));
            Assert.True(music.isPlaying);
            Assert.Equal(0.3f * sound.gamePlayVolume, music.volume);
            Assert.DoesNotContain(sources, a => a.isPlaying && a.clip == sound.menuMusic);
            Assert.Equal(0.8f * sound.wheelSpinVolume, sources.Single(a => a.clip == sound.wheelSpinSound).volume);

            // each sharp turn at speed sounds the next of its sounds, once the last one has ended
            AudioSource sharpTurn = sources.Single(a => a.clip == sound.sharpTurnSounds[0]);
            Assert.True(Game.RunUntil(() => Bike.currentSpeed > 100f, 10f));
            foreach (float x in new[] { 1f, -1f })
            {
                Tilt(x);
                Play.Wait(0.2f);
                Tilt(0f);
                Play.Wait(0.3f);
            }
            Assert.Equal(sound.sharpTurnSounds[1], sharpTurn.clip);
        }

        // ---- R14 ----

        [Fact]
        public void AStagesWeatherLoadsItsSkyColourTextureMoonAndRain()
        {
            Fresh.Run(Weather);
        }

        static void Weather()
        {
            Play.Boot();
            PlayerPrefs.SetInt("racesPlayed", 2);
            PlayerPrefs.SetInt("tutorialAutoTilt", 1);
            // stage 8 unlocked: a night in the city, in the rain
            PlayerPrefs.SetInt("stage7", 0);
            Play.Do("tap MenuController.OpenStageSelect");
            Play.Wait(1f);
            Play.Do("touch Stage7");
            Play.Wait(0.6f);
            Play.Do("touch ButtonPlayStage");
            Assert.True(Game.RunUntil(() => Ride != null && Ride.GameStarted, 60f), "the stage did not start");
            Assert.Equal("Hawaii_night", EngineHost.ActiveSceneName);
            Assert.Equal("night_city_sky_2", Ride.SkyRenderer.sharedMaterial.name);
            AmplifyColorEffect colour = Ride.carCamera.GetComponent<AmplifyColorEffect>();
            Assert.True(colour.enabled);
            Assert.Equal("night_city_texture_2", colour.LutTexture.name);
            Assert.NotNull(GameObject.Find("moon(Clone)"));
            Assert.Null(GameObject.Find("sun_night_city(Clone)"));
            WeatherController weather = Object.FindObjectOfType<WeatherController>();
            Assert.True(weather.transform.Find("rain(Clone)").gameObject.activeSelf);
            Assert.False(weather.transform.Find("snow(Clone)").gameObject.activeSelf);
        }
    }
}
