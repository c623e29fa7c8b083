/*
 * After each frame's updates, copies the parent charge's selection flag into the material's
 * _selected value and scales the sprite from the charge's diameter.
 */
using UnityEngine;

public class zenvevo_chargeNewSprite : MonoBehaviour
{
    private Material _material;
    private zenvevo_ChargeNew _charge;

    private void Start()
    {
        _material = GetComponent<Renderer>().material;
        _charge = GetComponentInParent<zenvevo_ChargeNew>();
    }

    private void LateUpdate()
    {
        _material.SetInt("_selected", _charge._selected ? 1 : 0);
        UpdateSpriteSize();
    }

    private void UpdateSpriteSize()
    {
        // A diameter of 150 gives a uniform scale of 1.5.
        float size = _charge._diameter / 100f;
        transform.localScale = Vector3.one * size;
    }
}
