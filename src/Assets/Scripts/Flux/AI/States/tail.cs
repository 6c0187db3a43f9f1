using UnityEngine;

public class tail : MonoBehaviour {
	[SerializeField]
	private Transform m_root= null;

	private Rigidbody rb;

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		// Snaps to m_root at once so the first frames are not drawn at the prefab's own pose;
		// m_root must be assigned or this throws.
		transform.position = m_root.position;
		transform.rotation = m_root.rotation;
	}
	// Use this for initialization
	void Start () {
		transform.position = m_root.position;
		transform.rotation = m_root.rotation;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Runs after every Update, so it copies the pose m_root has for this frame; rotation goes
		// through the Rigidbody.
		transform.position = m_root.position;
		rb.MoveRotation( m_root.rotation);
	}
}
