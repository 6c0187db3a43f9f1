/*
 * Adds extra materials to every renderer under this object: Awake caches the child renderers, and
 * Start appends each serialized material to all of them.
 */
using UnityEngine;

public class GlobalMaterial : MonoBehaviour
{
    [SerializeField]
    Material[] materials = null;

    Renderer[] renderers  = null;

	void Awake()
	{
        CacheChildRenderers();
	}
    
    void Start()
    {
        if (materials != null)
        {
            foreach (var material in materials)
            {
                Append(material);
            }
        }
    }

    void Update()
    {
        
    }

    public void CacheChildRenderers()
    {
        renderers  = GetComponentsInChildren<Renderer>();
    }

    public void Append(Material toAdd)
    {
        foreach (var renderer in renderers)
        {
            // The array is assigned back because editing the returned array alone leaves the
            // renderer unchanged; 2 materials become 3, the new one last.
            Material[] array = renderer.materials;
            System.Array.Resize(ref array, array.Length + 1 );
            array[array.Length-1] = toAdd;
            renderer.materials = array;
        }
    }

    public void Replace(Material mat)
    {
        foreach (var renderer in renderers)
        {
            renderer.materials = new Material[1] { mat };
        }
    }
}
