/*
 * Scales the object uniformly on all axes by one factor.
 */
using UnityEngine;

public class zenvevo_debris : MonoBehaviour
{
    public void SetSize(float size)
    {
        transform.localScale = Vector3.one * size;
    }
}
