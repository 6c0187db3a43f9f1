/*
 * Moves a Rigidbody player tank-style: while grounded, the vertical axis drives it along its
 * facing and Jump sets upward speed, and the horizontal axis turns it. It counts as airborne only
 * after it has left every collider it first touched from below. Extra gravity of 9.81 times
 * gravityScale, 29.43 at the default, is added each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    float jumpForce = 5f;
    [SerializeField]
    float moveSpeed = 10f;

    [SerializeField]
    float rotationSpeed = 600f;

    float globalGravity = -9.81f;
    [SerializeField]
    float gravityScale = 3f;

    private Rigidbody rb;

    bool isGrounded = false;

    List<Collider> currentColliders;

    void Awake() {
        rb = GetComponent<Rigidbody>();
        currentColliders = new List<Collider>();
    }

    void Update() 
    {
        var vel = rb.velocity;
        if(isGrounded)
        {
            // While grounded, this replaces the whole velocity, including its vertical part.
            vel = transform.forward * Input.GetAxis("Vertical") * moveSpeed;
            if(Input.GetButtonDown("Jump"))
            {
                vel.y = jumpForce;
            }
        }
        rb.velocity = vel;

        transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * rotationSpeed * Time.deltaTime);

        var gravity = Vector3.up * globalGravity * gravityScale;
        rb.AddForce(gravity * Time.deltaTime, ForceMode.VelocityChange);
        
    }

    void OnTriggerEnter(Collider other) {
        
    }

    private void OnCollisionEnter(Collision collision) {
        // Only the first contact is checked; a normal with y above 0.5, a surface tilted less than
        // 60 degrees, counts as ground.
        if(collision.contacts[0].normal.y > 0.5f) 
        {
            currentColliders.Add(collision.collider);
            isGrounded = true;
        }
    }

    private void OnCollisionExit(Collision collision) {
        if(currentColliders.Contains(collision.collider)) 
        {
            currentColliders.Remove(collision.collider);
            if(currentColliders.Count == 0) {
                isGrounded = false;
            }
        }

    }
}
