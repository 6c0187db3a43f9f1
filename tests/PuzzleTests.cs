/*
 * Tests Level1's puzzle pieces: plates of several kinds, doors, the moving platform, Link
 * counters, the laser turret and crate, the box reloader and the tutorial screens. Teleporting to
 * z 16 puts the player on a plate's row and z 10 takes it off. Plate state is read through
 * Slab.IsActivated, and cut-scene shots are read from the CinemachineBrain's active camera.
 * Example.Build.Set writes a private field and returns the component, so calls can be nested to
 * set two fields before a scenario.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;
using static Interlude.Tests.Level;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class PuzzleTests
    {
        static Vector3 At(string path) => Find(path).transform.position;
        /// <summary>
        /// Plates are looked up by name under the Level1 root.
        /// </summary>
        static bool On(string slab) => Get<Slab>("Level1/" + slab).IsActivated();

        [Fact]
        public void UltimatePlateShowsItsCameraOpensTheDoorAndStaysOn()
        {
            Level.Start();
            Teleport(-12, 16);
            Do("frames 30");
            Assert.True(ToolBox.gameIsInCutScene);
            Assert.Equal("SlabCamera", ToolBox.camera.GetComponent<CinemachineBrain>().ActiveVirtualCamera.Name);
            AfterCutScene();
            // Precision 0 rounds, so the door model must have risen to about 4 once the cut-scene
            // ends.
            Assert.Equal(4f, At("Level1/DoorUltimate/Model").y, 0);
            // Stepping off leaves the plate activated and the door open.
            Teleport(-12, 10);
            Do("frames 30");
            Assert.True(On("SlabUltimate"));
            Assert.Equal(4f, At("Level1/DoorUltimate/Model").y, 0);
        }

        [Fact]
        public void StatePlateTogglesThePlatformEachTimeItIsEntered()
        {
            Level.Start();
            Teleport(-4, 16);
            Assert.True(On("SlabState"));
            Do("frames 60");
            // Sixty frames after entry the platform is partway up, between 1.5 and 2.5, and its
            // emitter is playing while it moves.
            Assert.InRange(At("Level1/Platform").y, 1.5f, 2.5f);
            Assert.True(Get<AudioSource>("Level1/Platform/PlatformEmitter 1").isPlaying);
            // Leaving does not switch this plate off. Only the next entry toggles it.
            Teleport(-4, 10);
            Assert.True(On("SlabState"));
            Do("frames 90");
            Assert.Equal(4f, At("Level1/Platform").y, 1);
            Teleport(-4, 16);
            Assert.False(On("SlabState"));
            Do("frames 150");
            Assert.Equal(0f, At("Level1/Platform").y, 1);

            Slab slab = Get<Slab>("Level1/SlabState");
            CinemachineVirtualCamera shot = Get<CinemachineVirtualCamera>("Level1/SlabCamera");
            // Gives the plate a camera shot and sets it to play on every entry. This lets the
            // loops below test repeated triggers.
            Example.Build.Set(Example.Build.Set(slab, "m_virtualCamera", shot), "m_everyTime", true);
            // Three entries, each waiting out its cut-scene, toggle the plate from off to on.
            for (int i = 0; i < 3; i++) { Teleport(-4, 10); Teleport(-4, 16); AfterCutScene(); }
            Assert.True(On("SlabState"));
            int held = 0;
            // Re-triggers three times without waiting for the cut-scene.
            for (int i = 0; i < 3; i++) { Teleport(-4, 10); Teleport(-4, 16); }
            for (int i = 0; i < 300; i++, Engine.Step())
                if ((ToolBox.camera.transform.position - shot.transform.position).sqrMagnitude < 1e-3f) held++;
            Assert.True(held > 50);
        }

        [Fact]
        public void ConstantPlateHoldsTheDoorOpenOnlyWhileWeighed()
        {
            Level.Start();
            Teleport(4, 16);
            Assert.True(On("SlabConstant"));
            AfterCutScene();
            Assert.Equal(4f, At("Level1/Door/Model").y, 0);
            Teleport(4, 10);
            Do("frames 20");
            Assert.False(On("SlabConstant"));
            Do("frames 150");
            // Leaving the plate lets the door return to between 2 and 2.1 within 150 frames.
            Assert.InRange(At("Level1/Door/Model").y, 2f, 2.1f);
        }

        [Fact]
        public void CounterPlateNeedsItsCountOfBodies()
        {
            Level.Start();
            Teleport(12, 16);
            Assert.False(On("SlabCounter"));
            // The player alone does not switch the plate on. Adding the box as a second body does.
            Find("Level1/Box").transform.position = new Vector3(12.5f, 0, 16.5f);
            Do("frames 5");
            Assert.True(On("SlabCounter"));
            Find("Level1/Box").transform.position = new Vector3(4, 0, 4);
            Do("frames 30");
            Assert.False(On("SlabCounter"));
        }

        [Fact]
        public void SyncPlatesNeedTheirPartnerInTime()
        {
            Level.Start();
            Teleport(20, 16);
            Assert.True(On("SlabSyncA"));
            Do("frames 130");
            // The partner plate is not pressed, so plate A switches off again within 130 frames
            // and the temporary shot keeps priority 0.
            Assert.False(On("SlabSyncA"));
            Assert.Equal(0, Get<CinemachineVirtualCamera>("Level1/TemporaryShot").Priority);

            Teleport(20, 10);
            Teleport(20, 16);
            // Stepping off and back on restarts A. The ghost is placed on plate B at the same
            // moment.
            ToolBox.ghost.transform.position = new Vector3(26, 0, 16);
            Do("frames 5");
            Assert.True(On("SlabSyncA") && On("SlabSyncB"));
            // A priority of 50 lets Cinemachine switch to this shot, and a cut-scene starts within
            // 10 frames.
            Assert.Equal(50, Get<CinemachineVirtualCamera>("Level1/TemporaryShot").Priority);
            Do("frames 10");
            Assert.True(ToolBox.gameIsInCutScene);
        }

        [Fact]
        public void LinkFiresWhenItsCountReachesZeroEitherWay()
        {
            Level.Start();
            int fired = 0;
            var go = new GameObject("TestLink");
            var activate = new UnityEngine.Events.UnityEvent();
            activate.AddListener(() => fired++);
            // A bare object with a Link whose event counts its firings. This tests the counter
            // apart from any level object.
            Example.Build.Set(go.AddComponent<Link>(), "IsActivate", activate);
            Link link = go.GetComponent<Link>();
            link.AddLink();
            link.AddLink();
            link.Decrement();
            Assert.Equal(0, fired);
            // Two links and two decrements bring the count to zero, which fires once.
            link.Decrement();
            Assert.Equal(1, fired);
            // The first increment after zero fires again. The second increment does not.
            link.Increment();
            Assert.Equal(2, fired);
            link.Increment();
            Assert.Equal(2, fired);
        }

        [Fact]
        public void TurretBeamSwitchesStopsAtTheMirrorBendsAndBurnsTheCrate()
        {
            Level.Start();
            LineRenderer beam = Find("Level1/LaserTurret/Laser(Clone)").GetComponent<LineRenderer>();
            // Counts steps until the beam's enabled flag matches the argument, giving up after
            // 300. The return value is the wait length in frames.
            int FramesUntil(bool enabled) { int n = 0; while (beam.enabled != enabled && n < 300) { Engine.Step(); n++; } return n; }
            FramesUntil(true);
            // The first segment ends at the mirror, at x -30 and z about 28.76.
            Assert.Equal(28.76f, beam.GetPosition(1).z, 1);
            Assert.Equal(-30f, beam.GetPosition(1).x, 1);
            Vector3 bent = beam.GetPosition(2) - beam.GetPosition(1);
            // The reflected segment heads toward -x and -z. It is shorter than 10 because the
            // crate stops it.
            Assert.True(bent.x < -1f && bent.z < -1f && bent.magnitude < 10f);
            Assert.InRange(FramesUntil(false), 118, 122);
            // After about 120 frames on, the beam switches off and the crate is gone from the
            // scene's root objects.
            Assert.Null(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Level1").GetRootGameObjects().FirstOrDefault(g => g.name == "Crate"));
            Assert.InRange(FramesUntil(true), 29, 32);
            // The beam comes back after about 30 frames. With the crate gone, the reflected
            // segment runs more than 30 long.
            Assert.True((beam.GetPosition(2) - beam.GetPosition(1)).magnitude > 30f);
        }

        [Fact]
        public void TheCrateTurnsBackWhenTheBeamSwitchesOffOrIsBlocked()
        {
            Level.Start();
            Boxes crate = Get<Boxes>("Level1/Crate");
            // Both times are set to 10 so the crate survives several beam cycles while its colour
            // is watched.
            Example.Build.Set(Example.Build.Set(crate, "m_destroyingTime", 10f), "m_destroyTime", 10f);
            LineRenderer beam = Find("Level1/LaserTurret/Laser(Clone)").GetComponent<LineRenderer>();
            Color Shade() => crate.GetComponent<Renderer>().material.color;
            // Steps until the condition holds, at most 300 frames. A timeout only shows up in the
            // asserts that follow.
            void Until(System.Func<bool> done) { for (int n = 0; !done() && n < 300; n++) Engine.Step(); }
            for (int i = 0; i < 3; i++) { Until(() => beam.enabled); Until(() => !beam.enabled); }
            // Three full on/off cycles end with the beam off, and the crate is back to white.
            Assert.Equal(Color.white, Shade());
            Until(() => Shade() == Color.red);
            Assert.True(beam.enabled);
            // Placing the box at z 26.5 blocks the beam before the crate, and the crate turns
            // white within 2 frames.
            Find("Level1/Box").transform.position = new Vector3(-33, 0, 26.5f);
            Do("frames 2");
            Assert.Equal(Color.white, Shade());
            Find("Level1/Box").transform.position = new Vector3(-33, 0, 40);
            Until(() => Shade() == Color.red);
            beam.positionCount = 3;
            // The blocking box is now tagged Reflective. Even so, the crate must still turn back
            // to white.
            Find("Level1/Box").tag = "Reflective";
            Find("Level1/Box").transform.position = new Vector3(-33, 0, 26.5f);
            Do("frames 2");
            Assert.Equal(Color.white, Shade());
        }

        [Fact]
        public void ReloaderSendsItsMovedBoxBackAfterItsCameraShot()
        {
            Level.Start();
            GameObject box = Find("Level1/ReloadBox");
            // Setting m_everyTime lets the reloader run a second time later in the test.
            Example.Build.Set(Get<BoxReloader>("Level1/BoxReloader"), "m_everyTime", true);
            // Moves the box away from where it is sent back to. The asserts then show it returns
            // to (30, 0, 10).
            box.transform.position = new Vector3(34, 0, 12);
            Teleport(30, 0);
            Assert.Equal("Press E or X Button", Text("InGame/GameCanvas/Game/InfoText"));
            Do("tap E", "frames 30");
            Assert.True(ToolBox.gameIsInCutScene);
            Assert.Equal("ReloaderCamera", ToolBox.camera.GetComponent<CinemachineBrain>().ActiveVirtualCamera.Name);
            Do("frames 40");
            // Partway through the shot the box shrinks below 0.9 scale. It ends at full scale once
            // back in place.
            Assert.True(box.transform.localScale.x < 0.9f);
            AfterCutScene();
            Do("frames 60");
            Assert.True((box.transform.position - new Vector3(30, 0, 10)).magnitude < 0.01f);
            Assert.Equal(1f, box.transform.localScale.x);
            box.transform.position = new Vector3(34, 0, 12);
            Do("tap E", "frames 30");
            AfterCutScene();
            Do("frames 60");
            Assert.True((box.transform.position - new Vector3(30, 0, 10)).magnitude < 0.01f);
        }

        [Fact]
        public void TutoHoldsTheGameUntilE()
        {
            Level.Start();
            // The tutorial screen shows at once. While it is up, held walking input must not move
            // the player.
            Teleport(30, -12);
            Assert.True(Find("Level1/TutoCanvas/TutoScreen").activeSelf);
            Vector3 held = Position;
            Do("axis VKeyboard 1", "frames 20");
            Assert.True(ToolBox.gameIsInCutScene);
            Assert.True((Position - held).magnitude < 0.01f);
            Do("tap E", "frames 5");
            Assert.False(Find("Level1/TutoCanvas/TutoScreen").activeSelf);
            // After E the same held input moves the player again.
            Assert.True((Position - held).magnitude > 0.1f);
        }

        [Fact]
        public void Tuto3DFadesInWhenEnteredAndOutWhenLeftTheSecondOnlyAfterTheFirst()
        {
            Level.Start();
            UnityEngine.UI.Image a = Get<UnityEngine.UI.Image>("Level1/TutoCanvas/Tuto3DAScreen/Arrow");
            UnityEngine.UI.Image b = Get<UnityEngine.UI.Image>("Level1/TutoCanvas/Tuto3DBScreen/Image");
            Assert.Equal(0f, a.color.a);
            Teleport(12, -12);
            // Entering the second area first leaves its image hidden, because the first has not
            // been seen.
            Do("frames 60");
            Assert.Equal(0f, b.color.a);
            Teleport(20, -12);
            Do("frames 110");
            // Inside the first area the arrow fades in to 0.5 and stops there.
            Assert.Equal(0.5f, a.color.a, 3);
            Teleport(20, -2);
            Do("frames 110");
            Assert.Equal(0f, a.color.a);
            Teleport(12, -12);
            Do("frames 110");
            // After the first area has been entered and left, the second area fades its image in
            // fully.
            Assert.Equal(1f, b.color.a, 3);
        }
    }
}
