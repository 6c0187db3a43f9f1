using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;
using static Interlude.Tests.Level;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class GhostTests
    {
        static Recorder Recorder => ToolBox.playerController.GetComponent<Recorder>();
        static Playback Playback => ToolBox.ghostController.GetComponent<Playback>();

        static void OnTheSlab()
        {
            Level.Start();
            Teleport(0, -6);
        }

        [Fact]
        public void RecordOnTheSlabThenTheGhostReplaysFromTheStartAndVanishes()
        {
            Level.Start();
            Do("tap R", "frames 2");
            Assert.False(Recorder.isRecording);
            Teleport(0, -6);
            Assert.StartsWith("Press R or RB to start/stop recording.", Text("InGame/GameCanvas/Game/InfoText"));
            Do("tap R", "frames 20");
            Assert.True(Recorder.isRecording);
            Assert.Contains("Play RecStart on Master volume 1.00", Output);
            Assert.True(Get<ParticleSystem>("Level1/GhostSlab/FX").isPlaying);
            Assert.True(ToolBox.postProcess.showRecord);
            Assert.InRange(Example.Scenes.RecordEffect.GetFloat("_FadeStep"), 0.3f, 0.9f);
            Vector3 start = Position;
            Do("axis HKeyboard 1", "frames 30", "axis HKeyboard 0", "frames 10", "tap R", "frames 1");
            Assert.False(Recorder.isRecording);
            Vector3 end = Position;

            Do("tap F", "frames 1");
            Assert.True(ToolBox.ghostController.isLaunched);
            Assert.True((start - ToolBox.ghost.transform.position).magnitude < 0.01f);
            Do("frames 40");
            Assert.True(ToolBox.ghost.transform.position.x > start.x + 1f);
            Assert.False(ToolBox.postProcess.showRecord);
            Assert.True(Example.Scenes.RecordEffect.GetFloat("_FadeStep") < 0.1f);
            Do("frames 40");
            Assert.False(ToolBox.ghostController.isLaunched);
            Assert.Contains("Play ReplayEnd on Master/Action volume 1.00", Output);
            Assert.Equal(new Vector3(1e9f, 1e9f, 1e9f), ToolBox.ghost.transform.position);
            Assert.True((end - start).x > 3f);
        }

        [Fact]
        public void FDuringPlaybackStopsIt()
        {
            OnTheSlab();
            Do("tap R", "frames 60", "tap R", "frames 1", "tap F", "frames 10");
            Assert.True(ToolBox.ghostController.isLaunched);
            Do("tap F", "frames 1");
            Assert.False(ToolBox.ghostController.isLaunched);
        }

        [Fact]
        public void RecorderTakesOneStepPerFixedStepOfFrameTime()
        {
            OnTheSlab();
            Do("tap R", "frames 61");
            Assert.InRange(Recorder.sequence.Count, 99, 101);
        }

        [Fact]
        public void RecorderStopsAtItsTimeCap()
        {
            OnTheSlab();
            Recorder.maxTimeSeconds = 0.5f;
            Do("tap R", "frames 20");
            Assert.True(Recorder.isRecording);
            Do("frames 20");
            Assert.False(Recorder.isRecording);
            Assert.Contains("Play RecEnd on Master volume 1.00", Output);
            Recorder.Resume();
            Do("frames 2");
            Assert.DoesNotContain(Output, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void PlaybackRunsEachCommandOnceThenStopsAtTheEnd()
        {
            Level.Start();
            var ran = new List<int>();
            var sequence = new List<Command>();
            for (int i = 0; i < 5; i++) { int n = i; sequence.Add(en => ran.Add(n)); }
            Playback.Fill(sequence, 0.01f);
            Playback.Play(ToolBox.ghost);
            Playback.AdvanceInSequence(0.025f);
            Assert.Equal(new[] { 0, 1 }, ran);
            Playback.AdvanceInSequence(0.035f);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, ran);
            Assert.False(Playback.isPlaying);
        }
    }
}
