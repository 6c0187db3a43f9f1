/*
 * On start, records m_levelIndex as unlocked in TheData when it is positive.
 */
using UnityEngine;

public class InitLevel : MonoBehaviour
{
    [SerializeField]
    int m_levelIndex = 0;

    void Start()
    {
        if (m_levelIndex > 0)
        {
            TheData.IncrementUnlockedLevel(m_levelIndex);
        }
    }
}
