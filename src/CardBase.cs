/*
 * Base card view: subclasses override Init to show one chest content entry, and here Init does
 * nothing.
 */
using UnityEngine;

public class CardBase : MonoBehaviour
{
    public virtual void Init(ChestContentDetail detail)
    {
        
    }
}
