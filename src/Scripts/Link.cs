/*
 * Counts links and invokes IsActivate when the count crosses zero: Decrement fires on reaching
 * zero, Increment on rising from zero, and AddLink only counts.
 */
using UnityEngine;
using UnityEngine.Events;

public class Link : MonoBehaviour
{
    [SerializeField]
    private UnityEvent IsActivate;
    
    private int m_linkCount;

    public void AddLink()
    {
        m_linkCount++;
    }

    public void Decrement()
    {
        m_linkCount--;
        if(m_linkCount == 0)
        {
            IsActivate.Invoke();
        }
    }

    public void Increment()
    {
        if(m_linkCount == 0)
        {
            IsActivate.Invoke();
        }
        m_linkCount++;
    }
}
