/*
 * Lets other code aim this object at a target and set the speed of its Cinemachine dolly cart
 * along its track.
 */
using Cinemachine;
using UnityEngine;

public class HomePlayerController : MonoBehaviour
{
    private CinemachineDollyCart dolly;

    private void Awake()
    {
        dolly = GetComponent<CinemachineDollyCart>();
    }

    void Start()
    {

    }

    public void SetLookAt(Transform target) { transform.LookAt(target); }
    public void SetSpeedDolly(float speed) { dolly.m_Speed = speed; }
}
