/*
 * Places a breakable rock mesh on the terrain below it and shatters it into pooled debris once the
 * nearest charge has exploded within half of its diameter. Each frame Update searches every charge
 * for the closest one and checks its _exploded flag. Explode hides the mesh and SpawnDebris
 * launches five debris pieces, and Reset shows the mesh again so the rock can break once more.
 */
using UnityEngine;

public class zenvevo_rikkoKivi : MonoBehaviour
{
    [SerializeField] private GameObject _mesh;

    private zenvevo_ChargeNew _closestCharge;
    private float _diameter = 3f;
    private float _distance;
    public bool _exploded;

    void Start()
    {
        SetMeshPosition();

    }

    void Update()
    {
        GetClosestCharge();

        if (_closestCharge != null && _closestCharge._exploded && _exploded == false)
        {
            

            // With the default diameter of 3 the trigger radius is 1.5, so a charge 1.2 units away
            // breaks the rock and one 2 units away does not.
            if (_distance <= _diameter / 2)
            {
                Explode();
            }
        }
    }

    void SetMeshPosition()
    {
        RaycastHit hit;

        // The ray starts from the transform's x and y, both negated and with y used as the world
        // z, turned by the game world's offset rotation and shifted by its offset, then cast 1000
        // units straight down.
        Physics.Raycast(zenvevo_GameWorld.GetOffsetRotation() * new Vector3(-transform.position.x, 0, -transform.position.y) + zenvevo_GameWorld.GetOffset(), Vector3.down, out hit, 1000.0f);

        Vector3 pos = hit.point;

        _mesh.transform.position = pos;
        _mesh.SetActive(true);
    }

    void GetClosestCharge()
    {
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();

        if(charges.Length == 0)
        {
            _closestCharge = null;
            return;
        }

        foreach(zenvevo_ChargeNew charge in charges)
        {
            if(_closestCharge == null)
            {
                _closestCharge = charge;
            }

            float dist = Vector3.Distance(transform.position, charge.transform.position);

            // _closestCharge keeps its value between frames, so the running minimum starts from
            // the previous frame's closest charge rather than from the first entry in the array.
            _distance = Vector3.Distance(transform.position, _closestCharge.transform.position);

            if (dist <= _distance)
            {
                _closestCharge = charge;
                _distance = dist;
            }
        }
    }

    void Explode()
    {
        _exploded = true;

        SpawnDebris();
        _mesh.SetActive(false);
    }

    void SpawnDebris()
    {
        float force = _diameter * 0.6f * 38 / 100f;

        Debug.Log(force);

        // Example: force is 3 × 0.6 × 38 / 100 = 0.684; with a charge _force of 1 the size is 0.25
        // × 0.684 / 15 ≈ 0.011, which the clamp raises to 0.1.
        float debrisSize = 0.25f * (force / _closestCharge._force / 15f);

        debrisSize = Mathf.Clamp(debrisSize, 0.1f, 0.5f);

        float sizeForceMult = 5000f;

        for (int i = 0; i < 5; i++)  //Spawn debris
        {
            // Random.Range with its bounds reversed still returns values between -1 and 1, and
            // Random.value keeps the y component between 0 and 1.
            Vector3 randDir = new Vector3(Random.Range(1f, -1f), Random.value, Random.Range(1f, -1f));
            GameObject debris = zenvevo_debrisPool.SharedInstance.GetPooledObject();

            Vector3 randPos = new Vector3(Random.Range(1f, -1f), Random.value, Random.Range(1f, -1f));

            debris.transform.position = _mesh.transform.position + randPos * Random.Range(-2.5f, 2.5f);
            debris.GetComponent<zenvevo_debris>().SetSize(debrisSize);
            debris.SetActive(true);

            Rigidbody rb = debris.GetComponent<Rigidbody>();

            rb.AddForce(randDir * sizeForceMult, ForceMode.Impulse);
            rb.AddTorque(randPos * 100);
        }
    }

    public void Reset()
    {
        if (_mesh == null) return;
        _exploded = false;
        _mesh.SetActive(true);
    }
}
