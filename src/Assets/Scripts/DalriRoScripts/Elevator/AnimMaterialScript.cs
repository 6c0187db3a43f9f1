/*
 * Scrolls this object's main texture along V by Time.time times scrollSpeed each frame, for
 * example an offset of 2.0 after 4 s at 0.5.
 */
using UnityEngine;

public class AnimMaterialScript : MonoBehaviour
{
    Renderer rend;

    [SerializeField]
    float scrollSpeed = 0.5f;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
