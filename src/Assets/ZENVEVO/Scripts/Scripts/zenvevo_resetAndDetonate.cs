/*
 * Gives keyboard and controller shortcuts for the demolition scene: R or the controller's button4
 * returns the scene to its starting state, and Space sets off every charge at once. Each action
 * finds its targets with FindObjectsOfType at the moment it runs, so objects spawned or removed
 * since the last press are included without any registration.
 */
using UnityEngine;

public class zenvevo_resetAndDetonate : MonoBehaviour
{
    private ArduinoController _controller;

    void Start()
    {
        // Looked up once; if no ArduinoController exists at start, the controller check in Update
        // stays false and only the keyboard works.
        _controller = FindObjectOfType<ArduinoController>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            Reset();
        }

        if (_controller)
        {
            // button4 is read as a state rather than a press, so Reset runs again every frame
            // while it stays true.
            if (_controller.button4)
            {
                Reset();
            }
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Detonate();
        }
    }

    void Detonate()
    {
        zenvevo_chargeBlasting[] blastingCharges = FindObjectsOfType<zenvevo_chargeBlasting>();
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();

        foreach (zenvevo_chargeBlasting blastingCharge in blastingCharges)
        {
            blastingCharge.StartExplode();
        }

        foreach (zenvevo_ChargeNew c in charges)
        {
            c.StartExplode();
        }
    }

    /// <summary>
    /// Only the single rubble and rikkoKivi returned by FindObjectOfType are reset, while every
    /// chunk and particle system is; the pool and rubble lookups may return null and are checked
    /// before use.
    /// </summary>
    void Reset()
    {
        zenvevo_chargeBlasting[] blastingCharges = FindObjectsOfType<zenvevo_chargeBlasting>();
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        zenvevo_debrisPool debrisPool = FindObjectOfType<zenvevo_debrisPool>();
        zenvevo_audioPool audioPool = FindObjectOfType<zenvevo_audioPool>();

        ParticleSystem[] particles = FindObjectsOfType<ParticleSystem>();

        zenvevo_chunk[] chunks = FindObjectsOfType<zenvevo_chunk>();

        zenvevo_rubble rubble = FindObjectOfType<zenvevo_rubble>();

        zenvevo_rikkoKivi kivi = FindObjectOfType<zenvevo_rikkoKivi>();

        foreach (zenvevo_chargeBlasting blastingCharge in blastingCharges)
        {
            blastingCharge._needReset = false;
            blastingCharge.StopAllCoroutines();
        }

        foreach (zenvevo_ChargeNew c in charges)
        {
            c._exploded = false;
            c.StopAllCoroutines();
        }

        if (debrisPool)
        {
            debrisPool.DeactivateAll();
        }

        if (audioPool)
        {
            audioPool.StopAudio();
        }

        foreach (ParticleSystem p in particles)
        {
            // StopEmittingAndClear, with children included, also removes particles that are
            // already alive, not just further emission.
            p.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        foreach (zenvevo_chunk ch in chunks)
        {
            ch.Reset();
        }

        if (rubble)
        {
            rubble.Reset();
        }

        if (kivi)
        {
            kivi.Reset();
        }
    }
}
