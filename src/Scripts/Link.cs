using UnityEngine;
using UnityEngine.Events;

public class Link : MonoBehaviour
{
    [SerializeField]
    private UnityEvent IsActivate;
    
    private int m_link;

    public void AddLink()
    {
        m_link++;
    }

    public void Decrement()
    {
        m_link--;
        if(m_link == 0)
        {
            IsActivate.Invoke();
        }
    }

    public void Increment()
    {
        if(m_link == 0)
        {
            IsActivate.Invoke();
        }
        m_link++;
    }
}
