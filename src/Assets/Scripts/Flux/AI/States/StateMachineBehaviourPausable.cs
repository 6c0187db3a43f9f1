/*
 * Calls OnStateUpdatePausable from Update every frame except while ToolBox.gameIsPaused is true,
 * so subclasses override that method to get per-frame logic that stops during a pause.
 */
using UnityEngine;

public class StateMachineBehaviourPausable : MonoBehaviour
{
	private void Update()
	{
		if (ToolBox.gameIsPaused)
			return;
		OnStateUpdatePausable();
	}

	virtual protected void OnStateUpdatePausable()
	{

	}
}
