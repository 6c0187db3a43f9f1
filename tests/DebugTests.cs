using UnityEngine;
using Example;
using Xunit;
using Xunit.Abstractions;
namespace Interlude.Tests {
public class DebugTests {
  readonly ITestOutputHelper o; public DebugTests(ITestOutputHelper o){this.o=o;}
  void Log(string what) => o.WriteLine($"{what}: f{Engine.frame} pos={Level.Position} state={Level.State} vel={Level.Player.rb.velocity} ground={Level.Player.physic.IsGrounded()}");
  [Fact] public void Explore() {
    Level.Start(); Log("start");
    Level.Teleport(4, 2); Play.Do("axis VKeyboard 1"); Engine.Step(15); Play.Do("axis VKeyboard 0"); Engine.Step(5); Log("before box"); o.WriteLine(Commands.Show(Commands.Find("InGame/GameCanvas/Game/InfoText")));
    Play.Do("tap E"); for (int i=0;i<3;i++){ Engine.Step(4); Log("grab"); }
    o.WriteLine(Commands.Show(Commands.Find("Level1/Box")));
    Play.Do("axis VKeyboard 1"); for (int i=0;i<6;i++){ Engine.Step(10); Log("push"); o.WriteLine(Commands.Find("Level1/Box").transform.position.ToString()); }
    Play.Do("axis VKeyboard -1"); for (int i=0;i<6;i++){ Engine.Step(10); Log("pull"); o.WriteLine(Commands.Find("Level1/Box").transform.position.ToString()); }
    Play.Do("axis VKeyboard 0", "tap E"); Engine.Step(5); Log("release");
    Play.Do("axis VKeyboard -1"); Engine.Step(20); Log("walk away"); o.WriteLine(Commands.Find("Level1/Box").transform.position.ToString());
    foreach (var l in Play.Output) o.WriteLine(l);
    Assert.True(false);
  }
}}
