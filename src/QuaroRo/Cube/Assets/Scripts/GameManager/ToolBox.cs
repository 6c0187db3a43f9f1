/*
 * Static slots for shared scene objects and global flags, reachable without a reference; scripts
 * here read player, gameIsPaused and gameIsInCutScene, and nothing in this class assigns them.
 */
using UnityEngine.UI;
using Cinemachine;
using Player;
using UnityEngine;

public class ToolBox
{
    public static Image screenImg = null;
    public static CameraController camera;
    public static CinemachineVirtualCamera followCamera;
    public static CameraPostProcess postProcess;
    public static Elevator spawnElevator;
	public static Elevator exitElevator;
    public static Entity player;
    public static Controller playerController;
    public static Entity ghost;
    public static GhostController ghostController;
    public static bool gameIsPaused;
    public static bool gameIsInCutScene;
}
