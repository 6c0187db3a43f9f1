using UnityEngine;


public class PlayerSpawn : MonoBehaviour
{
    void Start()
    {
        // Requires ToolBox.player, which Controller.Awake assigns.
        ToolBox.player.transform.position = transform.position;
    }
}
