/*
 * Fires the inspector-configured UnityEvent once, when the component starts.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraEvent : MonoBehaviour
{
    [SerializeField]
    UnityEvent m_camEvent;

    void Start()
    {
        m_camEvent.Invoke();
    }

    void Update()
    {

    }
}
