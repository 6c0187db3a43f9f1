/*
 * Shows a tutorial screen the first time a Player-tagged collider enters the trigger and marks the
 * game as in a cutscene while it is shown. Pressing the action input hides the screen and clears
 * the cutscene flag.
 */
using UnityEngine;
using Interlude;

public class Tuto : MonoBehaviour
{
    [SerializeField] GameObject tutoScreen;

    public bool tutoOn;

    public bool hasBeenActivated = false;
    // Start is called before the first frame update
    void Start()
    {
        tutoScreen.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (tutoOn)
        {
            // Re-activated every frame while tutoOn is set, until the action input is pressed.
            tutoScreen.SetActive(true);
            ToolBox.gameIsInCutScene = true;
            if (TheInput.ActionDown())
            {
                tutoScreen.SetActive(false);
                tutoOn = false;
                ToolBox.gameIsInCutScene = false;
            }
        }
    }

    /* Tuto 1 */
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            if (!hasBeenActivated)
            {
                // hasBeenActivated guards against showing the screen again on later entries.
                hasBeenActivated = true;
                tutoOn = true;
                ToolBox.gameIsInCutScene = true;
            }

        }
    }
}
