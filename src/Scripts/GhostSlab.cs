/*
 * Lets the player use a recording slab while a Player-tagged collider is inside its trigger. It
 * registers itself on the player controller on entry and clears that on exit; PlayFX plays the
 * child particle system.
 */
using UnityEngine;

public class GhostSlab : MonoBehaviour, IInteractable
{
	private ParticleSystem m_particleSystem;
    
    private bool isActivable;

	void Awake()
	{
		m_particleSystem = GetComponentInChildren<ParticleSystem>();
	}

	void Update()
	{

	}

	public void PlayFX()
	{
		m_particleSystem.Play();
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == "Player")
		{
            isActivable = true;
            ToolBox.playerController.ghostSlab = this;
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (collider.tag == "Player")
		{
            isActivable = false;
            ToolBox.playerController.ghostSlab = null;
		}
	}
	public bool IsInteractable()
	{
        return isActivable;
	}
	public string GetAction()
	{
		return "Press R or RB to start/stop recording.\nPress F/LB to start/stop playback.";
	}
}
