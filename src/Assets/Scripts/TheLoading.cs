/*
 * Singleton that handles level changes. ChangeLevel runs a coroutine that fades the screen, then
 * loads the named master scene. ElevatorTransition loads the next level additively while the
 * current one stays, and moves the player and camera from the exit elevator to the matching spot
 * in the spawn elevator. It then unloads the old level and clears both elevators' closed flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class TheLoading : Singleton<TheLoading>
{
    [SerializeField] Transform cameraFollowTemplate;
    [SerializeField] float m_loadingTime = 1f;

    //====================================================================================================

    TheLoading() : base(CtorArg) {}

    //====================================================================================================

    public static void SetFakeLoadingTime(float time)
	{
        // Sets the extra wait that ElevatorTransition adds after the next scene has loaded.
        single.m_loadingTime = time;
    }

    public static void ChangeLevel(string name)
	{
        single.StartCoroutine(single.EmevatorTransitionTempBis(name));
    }

	public IEnumerator EmevatorTransitionTempBis(string name)
	{
        TheScreenEffect.FadeIn(ToolBox.screenImg, 1.5f);

        while (TheScreenEffect.IsFading())
            yield return null;

        TheScenes.LoadMaster(name);
    }

	public IEnumerator ElevatorTransition()
    {
        Transform    player       = ToolBox.player.transform;
        Transform    exitElevator = ToolBox.exitElevator.transform;
        
        // Increments UnlockedLevel first. Example: UnlockedLevel 2 becomes 3 and Level4 is loaded;
        // the unload below then targets Level3.
        string level      = "Level" + (++TheData.UnlockedLevel + 1);
        AsyncOperation Op = TheScenes.LoadAsync(level, LoadSceneMode.Additive);

        // With activation held, Unity stops progress at 0.9, so the loop waits for the load
        // without switching scenes; the fixed delay then runs before activation.
        Op.allowSceneActivation = false;

        while (Op.progress < 0.9f)
            yield return null;

        yield return new WaitForSeconds(m_loadingTime);

        Op.allowSceneActivation = true;

        while (!Op.isDone)
            yield return null;

        TheScenes.master = TheScenes.FromName(level);
        Elevator spawnElevator   = ToolBox.spawnElevator;

        Vector3 offsetElevator   = player.position - exitElevator.position;

        Vector3 tmpPlayerPos     = player.position;
        // Rebuilds the offset in the spawn elevator's axes from its forward and right parts
        // relative to the exit elevator, dropping any other part. Example: 1 unit in front of and
        // 0.5 right of the exit becomes 1 in front of and 0.5 right of the spawn elevator.
        player.position          = spawnElevator.transform.position             +
                               spawnElevator.transform.forward * Vector3.Dot(offsetElevator, exitElevator.forward) +
                               spawnElevator.transform.right   * Vector3.Dot(offsetElevator, exitElevator.right);
        
        float angleExit   = Vector3.SignedAngle(player.forward, exitElevator.forward, spawnElevator.transform.up);
        float angleSpawn  = Vector3.SignedAngle(player.forward, spawnElevator.transform.forward, spawnElevator.transform.up);
        // Turns the player and the camera template by the yaw difference between the two
        // elevators, so the player keeps the same heading relative to the elevator.
        player.Rotate(0f, angleSpawn - angleExit, 0f);

        cameraFollowTemplate.Rotate(0f, angleSpawn - angleExit, 0f);
        
        // The camera is warped by the player's displacement.
        ToolBox.camera.WarpCamera(player, player.position - tmpPlayerPos);

        level = "Level" + TheData.UnlockedLevel;
        Op    = TheScenes.UnloadAsync(level);

        while (!Op.isDone)
            yield return null;

        Vector3 prevPosSpawnElevator = spawnElevator.transform.position;
        offsetElevator = player.transform.position - prevPosSpawnElevator;
        player.transform.position = spawnElevator.transform.position + offsetElevator;

        // Only after the old level has unloaded is the spawn platform's origin reset and both
        // elevators' closed flags cleared.
        spawnElevator.GetComponentInChildren<Platform>().ChangeOrigin();

        spawnElevator.GetComponent<Elevator>().m_IsSpawnElevatorClosed = false;
        ToolBox.exitElevator.GetComponent<Elevator>().m_IsExitElevatorClosed = false;
    }
}
