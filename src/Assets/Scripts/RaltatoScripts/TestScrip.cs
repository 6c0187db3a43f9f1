using UnityEngine;

namespace Raltato
{
    public class TestRaltato : MonoBehaviour
    {
        [SerializeField]
        AudioClip clip;
        // Start is called before the first frame update
        void Start()
        {
        
        }
    }
}
