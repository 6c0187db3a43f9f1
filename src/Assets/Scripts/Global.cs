/*
 * On Awake, loads the scene named TheScenes.kPersistent additively unless it is already loaded.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
	void Awake()
	{
        TheScenes.EnsurePersistentExistence();
	}
}
