/*
 * Destroys every object holding a zenvevo_chargeBlasting, clearing loaded charges from the scene.
 */
using UnityEngine;

public class zenvevo_ClearScene : MonoBehaviour
{
    public static void Clear()
    {
        foreach (zenvevo_chargeBlasting charge in FindObjectsOfType<zenvevo_chargeBlasting>())
        {
            Destroy(charge.gameObject);
        }
    }
}
