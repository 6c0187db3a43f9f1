/*
 * Drives the player through Level1 from start to finish. Each test reaches the level through the
 * menu with Level.Start, then feeds typed input commands to Do and advances frames. It then checks
 * the player's position, the state machine's current state name, animator values and the audio
 * lines gathered in Output. Teleport takes x, z and an optional height, zeroes the velocity and
 * waits five frames, so each scenario starts from rest. The tests share static state such as
 * Output and ToolBox, so they rely on the assembly running them one at a time.
 */
using UnityEngine;
using Xunit;
using static Interlude.Tests.Level;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class LevelTests
    {
        [Fact]
        public void WalksRelativeToTheCameraAtSpeedMoveTurningToItsMotionThenStands()
        {
            Level.Start();
            // Turning the camera first moves its right vector away from the world axis, so the
            // later dot products show that movement follows the camera and not the world. The
            // frame with zero mouse input lets the camera settle before its right vector is read.
            Do("axis Mouse X 9", "frames 10", "axis Mouse X 0", "frames 1");
            Vector3 right = ToolBox.camera.GetRight(), start = Position;
            Do("axis HKeyboard 1");
            float turn = 0f;
            // Keeps the largest single-frame change of facing over 30 steps. This catches a turn
            // that snaps in one frame, which an average would hide.
            for (int i = 0; i < 30; i++)
            {
                Vector3 before = Body.transform.forward;
                Engine.Step();
                turn = System.Math.Max(turn, Vector3.Angle(before, Body.transform.forward));
            }
            // The peak per-frame turn must equal SpeedRotation times the frame time to one
            // decimal. For example, 600 degrees per second at a 1/60 s frame allows at most 10
            // degrees per step.
            Assert.Equal(TheData.SpeedRotation * Time.frameTime, turn, 1);
            Vector3 moved = Position - start;
            Assert.True(Vector3.Dot(moved.normalized, right) > 0.99f);
            // The distance covered over the loop is divided by 29 frame durations. The band allows
            // 90% to 105% of SpeedMove to cover the ramp up to full speed.
            Assert.InRange(moved.magnitude / (29 * Time.frameTime), TheData.SpeedMove * 0.9f, TheData.SpeedMove * 1.05f);
            Assert.True(Vector3.Dot(Body.transform.forward, right) > 0.99f);
            // Matches by prefix so the volume suffix of the footstep line is not fixed.
            Assert.Contains(Output, l => l.StartsWith("Play FootStep on Master/Ambiant"));
            // The five frames let the walk wind down, so the next 30 frames measure only drift
            // while Idle.
            Do("axis HKeyboard 0", "frames 5");
            Vector3 still = Position;
            Do("frames 30");
            Assert.Equal("Idle", State);
            Assert.True((Position - still).magnitude < 0.01f);
        }

        [Fact]
        public void SpaceJumpsAtJumpPowThenFallsAndLands()
        {
            Level.Start();
            Do("tap Space", "frames 2");
            Assert.Equal("Jump", State);
            // One to two frames of gravity have already acted after the jump, so the upward speed
            // may sit up to 1 below JumpPow.
            Assert.InRange(Body.rb.velocity.y, TheData.JumpPow - 1f, TheData.JumpPow);
            Assert.Contains("Play Jump on Master/Action volume 1.00", Output);
            Do("frames 60");
            Assert.Equal("Fall", State);
            // After 60 more frames the player is falling but still above 3. The next 60 frames
            // must bring it back down to y 0.
            Assert.True(Position.y > 3f);
            Do("frames 60");
            Assert.Equal("Idle", State);
            Assert.True(Mathf.Abs(Position.y) < 0.01f);
            Assert.Contains(Output, l => l.StartsWith("Play Land on Master/Action"));
        }

        [Fact]
        public void WalkingOffAnEdgeFalls()
        {
            Level.Start();
            // Puts the player at height 1.8, the same top that the high-wall climb ends on.
            // Walking backward toward -z then steps off that edge.
            Teleport(14, 6, 1.8f);
            Do("axis VKeyboard -1", "frames 25");
            Assert.Equal("Fall", State);
            Do("axis VKeyboard 0", "frames 40");
            Assert.Equal("Idle", State);
            Assert.True(Mathf.Abs(Position.y) < 0.01f);

            Teleport(-20, 6, 5);
            // A large time scale makes each step cover much more distance. The check below shows
            // that Fall still begins while the body is well above the ground.
            Do("call Time.timeScale 13.2", "axis VKeyboard -1");
            // Steps until Fall, capped at 10 frames, so a missing transition ends in the asserts
            // and not in a hang.
            for (int n = 0; State != "Fall" && n < 10; n++) Engine.Step();
            Do("frames 2");
            Assert.True(Position.y > 0.5f);
            // The animator must drop OnGround while the body is still in the air, not only on
            // landing.
            Assert.False(Get<Animator>("InGame/Player/PlayerEntity/MainChar").GetBool("OnGround"));
        }

        [Fact]
        public void ClimbsTheLowStepWhileWalking()
        {
            Level.Start();
            // Starts on the ground at z 2, facing the low step. Forward input reaches the step
            // within 10 frames.
            Teleport(-8, 2);
            Do("axis VKeyboard 1", "frames 10");
            Assert.Equal("SmallClimb", State);
            Do("frames 20");
            Assert.Equal(0.2f, Position.y, 2);
            Assert.Equal("Move", State);

            // Adds a second, higher solid in front of the first step. The walk must then climb
            // both steps, ending at 0.5.
            Example.Scenes.Solid("Step2", null, -8, 0.35f, 6.5f, new Vector3(4, 0.3f, 3));
            Teleport(-8, 2);
            float longest = 0f;
            for (int i = 0; i < 30; i++)
            {
                Vector3 before = Position;
                Engine.Step();
                // Records the longest per-frame move. A value under 0.3 shows the two steps are
                // climbed smoothly, without a jump in position.
                longest = System.Math.Max(longest, (Position - before).magnitude);
            }
            Assert.Equal(0.5f, Position.y, 2);
            Assert.True(longest < 0.3f);

            Do("axis VKeyboard 0");
            Teleport(-8, 2);
            // Releases input while the first climb is under way. This checks what the animator
            // receives during the climb.
            Do("axis VKeyboard 1", "frames 10", "axis VKeyboard 0");
            Animator model = Get<Animator>("InGame/Player/PlayerEntity/MainChar");
            // Starts at a non-zero value, so the assert fails if the loop never ran, that is, if
            // SmallClimb was never entered.
            float motion = 3f;
            // The for's increment steps the engine after each read. The last value read therefore
            // comes from the final SmallClimb frame, and Motion must be 0 there once input is
            // released.
            for (int n = 0; State == "SmallClimb" && n < 60; n++, Engine.Step()) motion = model.GetFloat("Motion");
            Assert.Equal(0f, motion);
        }

        [Fact]
        public void ClimbsTheHighWallFromTheGroundWithSpace()
        {
            Level.Start();
            // Stands on the ground before the high wall. The climb below ends on its top at 1.8,
            // past z 4.
            Teleport(14, 3.4f);
            Do("tap Space", "frames 8");
            Assert.Equal("BigClimb", State);
            Do("frames 90");
            Assert.Equal(1.8f, Position.y, 2);
            Assert.True(Position.z > 4f);
            Assert.Equal("Idle", State);
        }

        [Fact]
        public void GrabsTheLedgeInTheAirAndClimbsOn()
        {
            Level.Start();
            Teleport(-20, 2);
            // Walking forward while jumping from z 2 reaches the ledge in the air. LockClimb hangs
            // at 3.2 before pulling up to 5.
            Do("axis VKeyboard 1", "tap Space", "frames 36");
            Assert.Equal("LockClimb", State);
            Assert.Equal(3.2f, Position.y, 2);
            Do("frames 120");
            Assert.Equal(5f, Position.y, 1);
            Assert.True(Position.z > 4f);
        }

        [Fact]
        public void EGrabsTheBoxThenPushPullAndLetGo()
        {
            Level.Start();
            GameObject box = Find("Level1/Box");
            Teleport(4, 2);
            // The prompt stays hidden until the player is close enough to the box.
            Assert.False(Find("InGame/GameCanvas/Game/InfoText").activeSelf);
            Do("axis VKeyboard 1", "frames 15", "axis VKeyboard 0", "frames 2");
            Assert.Equal("Press E or X Button to Grab", Text("InGame/GameCanvas/Game/InfoText"));
            Assert.True(Find("InGame/GameCanvas/Game/InfoText").activeSelf);
            Do("tap E", "frames 3");
            Assert.Equal("Push", State);
            Do("axis VKeyboard 1", "frames 30");
            Assert.InRange(box.transform.position.z, 5.5f, 6.5f);
            // Records the box-to-player distance while pushing. Pulling must keep it within 0.1,
            // which shows the box moves with the player.
            float gap = box.transform.position.z - Position.z;
            Do("axis VKeyboard -1", "frames 30");
            Assert.InRange(box.transform.position.z, 3.5f, 4.5f);
            Assert.InRange(box.transform.position.z - Position.z, gap - 0.1f, gap + 0.1f);
            Do("axis VKeyboard 0", "tap E", "frames 3");
            Assert.Equal("Idle", State);
            Assert.Contains("Play Release on Master/Action volume 1.00", Output);
            // After release, walking backward must leave the box where it was let go.
            Do("axis VKeyboard -1", "frames 20");
            Assert.InRange(box.transform.position.z, 3.5f, 4.5f);
        }

        [Fact]
        public void ABoxFallsOntoTheGround()
        {
            Level.Start();
            GameObject box = Find("Level1/Box");
            // Lifts the box in the air with no other change. Physics alone must bring it to rest
            // at y 0 within 60 frames.
            box.transform.position = new Vector3(4, 3, 4);
            Do("frames 60");
            Assert.Equal(0f, box.transform.position.y, 1);
        }

        [Fact]
        public void EscapePausesAndContinueOrMainMenu()
        {
            Level.Start();
            // Walking input is still held when Escape pauses. Later frames show that the paused
            // game ignores it and the resumed game acts on it.
            Do("axis VKeyboard 1", "frames 5", "tap Escape", "frames 1");
            Assert.True(ToolBox.gameIsPaused);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Find("InGame/GameCanvas/Pause").activeSelf);
            Vector3 paused = Position;
            Do("click InGame/GameCanvas/Pause/Option", "frames 3");
            Assert.True(Find("InGame/GameCanvas/Options").activeSelf);
            Assert.False(Find("InGame/GameCanvas/Pause").activeSelf);
            Do("tap Escape", "frames 20");
            Assert.True(Find("InGame/GameCanvas/Pause").activeSelf);
            // Time scale is 0, so 20 frames in the Options panel and back must leave the player
            // exactly where it paused.
            Assert.Equal(paused, Position);
            Do("click InGame/GameCanvas/Pause/Continue", "frames 1");
            Assert.False(ToolBox.gameIsPaused);
            Assert.Equal(1f, Time.timeScale);
            Do("frames 30");
            // The held forward input moves the player more than 2 along z once time runs again.
            Assert.True(Position.z - paused.z > 2f);
            // A second Escape, one frame after pausing, closes the pause again.
            Do("tap Escape", "frames 1", "tap Escape", "frames 2");
            Assert.False(ToolBox.gameIsPaused);
            Do("tap Escape", "frames 1", "click InGame/GameCanvas/Pause/MainMenu", "frames 1");
            // MainMenu loads the Menu scene and unloads InGame in the same frame.
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Menu").IsValid());
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("InGame").IsValid());
        }

        [Fact]
        public void MouseTurnsTheCameraAroundThePlayerClampedAndTabRecentres()
        {
            Level.Start();
            Vector3 before = ToolBox.camera.transform.position - Position;
            Do("axis Mouse X 9", "frames 10", "axis Mouse X 0", "frames 1");
            Vector3 after = ToolBox.camera.transform.position - Position;
            // Turning with the mouse keeps the camera at the same distance from the player, to one
            // decimal, while its direction changes by more than 30 degrees.
            Assert.Equal(before.magnitude, after.magnitude, 1);
            Assert.True(Vector3.Angle(before, after) > 30f);
            Do("axis Mouse Y -90", "frames 5", "axis Mouse Y 0", "frames 1");
            Vector3 top = ToolBox.camera.transform.position - Position;
            // A large downward mouse Y input raises the camera to more than 8 above the player.
            Assert.True(top.y > 8f);
            Do("press Tab", "frames 2", "release Tab", "frames 1");
            // Tab must bring the camera lower than the raised position.
            Assert.True(ToolBox.camera.transform.position.y - Position.y < top.y);
        }
    }
}
