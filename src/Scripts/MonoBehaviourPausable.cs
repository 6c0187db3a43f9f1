/*
 * Base class that forwards Update and LateUpdate to overridable hooks and skips both while
 * ToolBox.gameIsPaused is set, so subclasses override the hooks instead.
 */
using UnityEngine;

public class MonoBehaviourPausable : MonoBehaviour
{
    private void Update()
    {
        if (ToolBox.gameIsPaused)
            return;

        UpdatePausable();
    }

    private void LateUpdate()
    {
        if (ToolBox.gameIsPaused)
            return;

        LateUpdatePausable();
    }

    protected virtual void UpdatePausable()
    {
    }

    protected virtual void LateUpdatePausable()
    {
    }
}
