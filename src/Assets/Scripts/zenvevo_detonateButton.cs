/*
 * Starts the explosion on every zenvevo_ChargeNew that FindObjectsOfType returns when Detonate is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class zenvevo_detonateButton : MonoBehaviour
{
    public void Detonate()
    {
        //find all charges
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        foreach(zenvevo_ChargeNew _charge in charges)
        {
            _charge.StartExplode();
        }
    }
}
