/*
 * Holds one hole of a loaded plan: SetValues stores its size, charge, angle and total delay, and
 * StartExplode starts a coroutine that waits the delay, plays the 3D effect 15 units below and
 * carves the field found in Start. zenvevo_ChargeNew.CalculateEffect turns the charge into a voxel
 * radius and length and may change the force through ref.
 */
using System.Collections;
using UnityEngine;

// A charge of a loaded plan in the blasting scene: it stands at its 3D position and blasts the field as zenvevo_ChargeNew does in 3D.
public class zenvevo_chargeBlasting : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particle3d;

    private zenvevo_destructibleFieldNew _field;

    public float _diameter;
    public float _length;
    public float _explosiveLength;
    public float _angle;
    public float _totalDelay;
    public float _force;

    public bool _needReset;

    private void Start()
    {
        _field = FindObjectOfType<zenvevo_destructibleFieldNew>();
    }

    public void SetValues(float diameter, float length, float angle, float totalDelay, float explosiveAmount)
    {
        _diameter = diameter;
        _length = length;
        _angle = angle;
        _totalDelay = totalDelay;
        _explosiveLength = explosiveAmount;
    }

    public void StartExplode()
    {
        // _needReset makes repeat calls do nothing while it stays set.
        if (!_needReset)
        {
            _needReset = true;
            StartCoroutine(Explode());
        }
    }

    private IEnumerator Explode()
    {
        // Example: length 10, diameter 76 and charge 60 give 10 x 76 x 60 / 50000 = 0.912.
        _force = (_length * _diameter * _explosiveLength) / 50000f;
        // The delay is in milliseconds: 25 waits 0.025 seconds.
        yield return new WaitForSeconds(_totalDelay / 1000f);

        if (_force > 0f)
        {
            if (_particle3d)
            {
                _particle3d.transform.position = transform.position + Vector3.down * 15f;
                _particle3d.Play();
            }

            if (_field)
            {
                // The offset from the field's origin, divided by the voxel size and rounded, gives
                // the voxel that holds the charge.
                Vector3Int position_local = Vector3Int.RoundToInt((transform.position - _field.transform.position) / _field._voxelSize);
                int radius;
                int length;
                zenvevo_ChargeNew.CalculateEffect(_explosiveLength, _length, _diameter, ref _force, out radius, out length);
                _field.Explode(position_local.x, position_local.y, position_local.z, radius, length, Mathf.RoundToInt(_angle), _force);
                if (_force >= 1f)
                {
                    zenvevo_ChargeNew.SpawnDebris(transform, transform.position, _length, _explosiveLength, _angle, _force);
                }
            }
        }
    }
}
