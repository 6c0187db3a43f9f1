/*
 * Play-mode tests drive the game through the shared helpers: each test starts from a fresh level
 * or menu, feeds command strings such as frame steps, axis values, clicks and calls into Do, and
 * then checks loaded scenes, log Output, player state and components. Scene transitions, the audio
 * manager's source pool and fades, small scene behaviours, the Block state and the prototype
 * body's movement are each checked here. Timing checks count rendered frames, so frame counts and
 * the InRange windows around them are tuned together.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Interlude.Tests.Level;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Scene names in the order LoadedScenes yields them; the asserts that compare whole arrays
        /// depend on that order, not just membership.
        /// </summary>
        static string[] Loaded => SceneManager.LoadedScenes().Select(s => s.name).ToArray();

        /// <summary>
        /// Reads a private instance field by reflection. GetField only sees fields on the object's
        /// runtime type, not private ones declared in a base class. A misspelled name returns null
        /// and GetValue then throws NullReferenceException; a wrong T throws InvalidCastException.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void TheExitElevatorFadesToLevel2WhoseSpawnElevatorCarriesThePlayerUpThenCloses()
        {
            Level.Start();
            // Teleporting onto the exit elevator starts the transition; 70 frames is enough for
            // the fade and the swap to Level2.
            Teleport(0, -28);
            Do("frames 70");
            Assert.Equal(new[] { "Level2", "Persistent", "InGame" }, Loaded);
            // Exactly one unload line shows InGame was swapped once and not torn down repeatedly
            // during the fade.
            Assert.Equal(1, Output.Count(l => l == "Scene unloaded: InGame"));
            Assert.Equal(2, TheData.UnlockedLevel);
            // Level1's waterfall emitter must not survive into Level2.
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "Waterfall");
            Assert.True(new Vector2(Position.x, Position.z).magnitude < 0.01f);
            // Assert.Same compares references, so the block camera must follow a child of this
            // exact template object.
            Assert.Same(GameObject.Find("CameraBlockTemplate"), Get<Cinemachine.CinemachineVirtualCamera>("InGame/PlayerFSMCamera/BlockCamera").Follow.parent.gameObject);
            // Kept in a local so its private fields can still be read after the elevator has
            // carried the player up.
            Elevator spawn = ToolBox.spawnElevator;
            Do("frames 480");
            Assert.Equal(21f, Position.y, 1);
            Assert.False(Field<bool>(spawn, "m_isSpawnElevatorClosed"));
            // Moving the player for 90 frames and then letting 5 frames settle is what the test
            // expects to make the spawn elevator close behind them.
            Do("axis VKeyboard 1", "frames 90", "axis VKeyboard 0", "frames 5");
            Assert.True(Field<bool>(spawn, "m_isSpawnElevatorClosed"));
            Do("frames 300");
            // After closing, the elevator's sound must have stopped within 300 frames.
            Assert.False(Field<AudioSource>(spawn, "m_audioSource").isPlaying);
        }

        [Fact]
        public void TheNextLevelTriggerDoesTheSame()
        {
            Level.Start();
            Teleport(30, -30);
            Do("frames 70");
            Assert.Equal(new[] { "Level2", "Persistent", "InGame" }, Loaded);
        }

        [Fact]
        public void ManagedClipsKeepSixteenSourcesTheSeventeenthTakingTheOldest()
        {
            Level.Start();
            // Seventeen clips, one more than the pool size, so the last play must evict a source.
            var clips = Enumerable.Range(0, 17).Select(i => Example.Build.Clip("Clip" + i, 10f)).ToArray();
            foreach (AudioClip c in clips.Take(16)) TheSounds.PlayClip(c, "Action");
            Do("frames 1");
            // Single also proves the first clip got exactly one source.
            AudioSource first = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip == clips[0]);
            TheSounds.PlayClip(clips[16], "Action");
            Do("frames 1");
            // Unity's overloaded == reports a destroyed object as null, so this checks the oldest
            // source was destroyed, not just stopped.
            Assert.True(first == null);
            Assert.Equal(16, Object.FindObjectsOfType<AudioSource>().Count(s => s.clip != null && s.clip.name.StartsWith("Clip")));
            Assert.Contains("Play Clip16 on Master/Action volume 1.00", Output);
        }

        [Fact]
        public void MusicReplacesMusicAndAmbientEmittersLoop()
        {
            Level.Start();
            // Ambient and music both log their mixer group path and volume on level start.
            Assert.Contains("Play Waterfall on Master/Ambiant volume 1.00", Output);
            Assert.Contains("Play LevelMusic on Master/Music volume 1.00", Output);
            Assert.Equal("LevelMusic", TheSounds.music.clip.name);
            // Exactly one source routes to the Music group, so starting music replaces rather than
            // stacks.
            Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.outputAudioMixerGroup?.path == "Master/Music");
            Do("frames 400");
            AudioSource waterfall = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip.name == "Waterfall");
            Assert.True(waterfall.isPlaying);
            // The looping emitter's source sits at the Waterfall object's position.
            Assert.Equal(Find("Level1/Waterfall").transform.position, waterfall.transform.position);
        }

        [Fact]
        public void FadesTakeTheirTimeAndFadeOutStopsTheSourceAndRestoresItsVolume()
        {
            Level.Start();
            AudioSource music = TheSounds.music;
            ToolBox.camera.StartCoroutine(TheSounds.FadeOut(music, 0.5f));
            Do("frames 15");
            // After 15 frames the 0.5 s fade should be near its midpoint; 0.4 to 0.6 allows for
            // frame-time variation.
            Assert.InRange(music.volume, 0.4f, 0.6f);
            Do("frames 20");
            Assert.False(music.isPlaying);
            // Once a fade-out finishes the source is stopped and its volume reset to 1, so a later
            // FadeIn starts from full.
            Assert.Equal(1f, music.volume);
            ToolBox.camera.StartCoroutine(TheSounds.FadeIn(music, 0.5f));
            Do("frames 15");
            Assert.InRange(music.volume, 0.4f, 0.6f);
            Do("frames 20");
            Assert.Equal(1f, music.volume);
        }

        [Fact]
        public void ASceneConfigUnloadsItsSceneWhenAListedSceneLoads()
        {
            Level.Start();
            // Loading Menu additively must unload Level1 and InGame through their scene config,
            // with no error or exception logged along the way.
            Do("call TheScenes.Add Menu", "frames 1");
            Assert.DoesNotContain("Level1", Loaded);
            Assert.DoesNotContain("InGame", Loaded);
            Assert.DoesNotContain(Output, l => l.StartsWith("error") || l.StartsWith("Exception"));
        }

        [Fact]
        public void TheScenesEnsuresOnceReplacesAndLoadsMasterAsync()
        {
            ToMenu();
            // EnsureExistance loads Persistent only if absent; the count of one checks no
            // duplicate load happened.
            TheScenes.EnsureExistance("Persistent");
            Assert.Equal(1, Output.Count(l => l == "Scene loaded: Persistent"));
            AsyncOperation op = TheScenes.LoadMasterAsync("Opening");
            // Not done right after the call, done after one frame: the master load is asynchronous
            // and replaces Menu.
            Assert.False(op.isDone);
            Do("frames 1");
            Assert.True(op.isDone);
            Assert.DoesNotContain("Menu", Loaded);
            Assert.Equal("Opening", TheScenes.master.name);
            Do("call TheScenes.EnsureInexistance Opening", "frames 1");
            Assert.Equal(new[] { "Persistent" }, Loaded);
        }

        [Fact]
        public void SmallBehavioursDoWhatTheirScriptsDo()
        {
            ToMenu();
            Do("frames 300");
            Assert.Contains("Dance", Find("Menu/Home").GetComponent<Animator>().ToString());
            Assert.True(Get<Cinemachine.CinemachineDollyCart>("Menu/HomeDolly").m_Position > 1f);
            // Opens the level list and clicks the generated level button, then waits for Level1 to
            // fade in.
            Do("click Menu/Canvas/Menu/Levels", "frames 1", "click Menu/Canvas/Levels/Grid/LevelButton(Clone)", "frames 150");
            Assert.True(Get<Fadable>("Level1/Fader").HasFadedOnce);
            Assert.True(Get<SpriteRenderer>("Level1/Fader").color.a <= 0f);
            // Find is expected to throw ArgumentException when nothing is found, so this asserts
            // the marker is absent at runtime.
            Assert.Throws<System.ArgumentException>(() => Find("Level1/EditorMarker"));
            Assert.Equal("Volume", ToolBox.camera.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>().volumeTrigger.name);
            float offset = Get<MeshRenderer>("Level1/ExitElevator/Light").material.GetTextureOffset("_MainTex").y;
            Do("frames 10");
            // The exit light's texture offset must grow over 10 frames, so it scrolls.
            Assert.True(Get<MeshRenderer>("Level1/ExitElevator/Light").material.GetTextureOffset("_MainTex").y > offset);
            Assert.Equal(ToolBox.camera.transform.position, Find("InGame/DepthCamera").transform.position);
            Teleport(3, 3);
            // The tail follows the body's hips.
            Assert.Equal(Body.hips.position, Find("InGame/Tail").transform.position);

            // Standing at each spot swaps the IceBox floor's physic material between Ice and Glue.
            Teleport(24, -20);
            Assert.Equal("Ice", Get<BoxCollider>("Level1/IceBox/Floor").material.name);
            Teleport(14, -20);
            Assert.Equal("Glue", Get<BoxCollider>("Level1/IceBox/Floor").material.name);
        }

        [Fact]
        public void HomeIdleAnimationsEndAndGoOnWithFramesLongerThanTheirWindow()
        {
            ToMenu();
            // A time scale of 1.4 makes each frame cover more game time, so idle animations are
            // checked still to advance when frames step past their timing windows.
            Time.timeScale = 1.4f;
            Do("frames 400");
            Animator home = Find("Menu/Home").GetComponent<Animator>();
            Assert.True(home.GetBool("Dance") && home.GetBool("Base") && home.GetBool("Taunt"));
        }

        [Fact]
        public void ASignHidesAfterItsTime()
        {
            Level.Start();
            Body.sign.Show(1f);
            // Show(1f) then 30 and 61 frames brackets the one-second lifetime from both sides.
            Do("frames 30");
            Assert.True(Body.sign.gameObject.activeSelf);
            Do("frames 31");
            Assert.False(Body.sign.gameObject.activeSelf);
        }

        [Fact]
        public void TheBlockStateShowsTheShieldAimsWithTheViewAndLeavesOnMouse1()
        {
            Level.Start();
            Do("call Scenes.PlayerTrigger Block", "frames 1");
            Assert.Equal("Block", State);
            Assert.True(Body.shield.gameObject.activeSelf);
            Do("frames 1");
            Assert.Equal(Find("InGame/PlayerFSMCamera/BlockCamera").transform.position, ToolBox.camera.transform.position);
            Vector3 facing = Body.transform.forward;
            // Five frames of mouse X input must turn the body more than 5 degrees while blocking.
            Do("axis Mouse X 1", "frames 5", "axis Mouse X 0");
            Assert.True(Vector3.Angle(facing, Body.transform.forward) > 5f);
            Do("press Mouse1", "frames 2", "release Mouse1", "frames 1");
            Assert.Equal("Idle", State);
            Assert.False(Body.shield.gameObject.activeSelf);
        }

        [Fact]
        public void ThePrototypeBodyMovesTurnsAndJumpsOnlyFromTheFloor()
        {
            Play.Start();
            Do("call TheScenes.Load Prototype Single", "frames 30");
            Transform body = Find("Prototype/Body").transform;
            Assert.Equal(0f, body.position.y, 2);
            Do("axis Vertical 1", "frames 30", "axis Vertical 0", "frames 2");
            Assert.True(body.position.z > 3f);
            Do("axis Horizontal 1", "frames 9", "axis Horizontal 0");
            Assert.True(Vector3.Angle(Vector3.forward, body.forward) > 45f);
            // After a jump from the floor the body rises; the second jump below, pressed in the
            // air, must not add upward speed.
            Do("frames 1", "axis Jump 1", "frames 6", "axis Jump 0", "frames 1");
            Assert.True(body.position.y > 0.25f);
            Do("axis Jump 1", "frames 2");
            Assert.True(body.GetComponent<Rigidbody>().velocity.y < 1f);
            Do("axis Jump 0", "frames 60");
            Assert.Equal(0f, body.position.y, 2);
            body.position = new Vector3(0, 20, 5);
            Do("frames 30");
            // The window pins the fall speed reached after 30 frames from a height of 20.
            Assert.InRange(body.GetComponent<Rigidbody>().velocity.y, -16f, -14f);
            Do("frames 60");
            Time.timeScale = 0.5f;
            Vector3 facing = body.forward;
            Do("axis Horizontal 1", "frames 9", "axis Horizontal 0");
            // At half time scale the same 9 frames of turning must come to about 45 degrees.
            Assert.InRange(Vector3.Angle(facing, body.forward), 44f, 46f);
            Time.timeScale = 1f;
            // P and O are shortcut keys that load Menu and Intro from the prototype scene.
            Do("tap P", "frames 1");
            Assert.Contains("Menu", Loaded);
            Do("call TheScenes.Load Prototype Single", "frames 2", "tap O", "frames 1");
            Assert.Contains("Intro", Loaded);
        }
    }
}
