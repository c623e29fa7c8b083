/*
 * Puts the scene back to its pre-blast state. Reset restores every chunk, clears pooled debris,
 * stops pooled audio, resets the rubble, re-arms each charge, and stops and clears every particle
 * system. The helper components are looked up once in Start, and Reset skips any that are absent.
 */
using UnityEngine;

public class zenvevo_resetScene : MonoBehaviour
{
    private zenvevo_chunk[] _chunks;
    private zenvevo_debrisPool _debrisPool;
    private zenvevo_audioPool _audioPool;
    private zenvevo_rubble _rubble;

    void Start()
    {
        _debrisPool = FindObjectOfType<zenvevo_debrisPool>();
        _audioPool = FindObjectOfType<zenvevo_audioPool>();
        _rubble = FindObjectOfType<zenvevo_rubble>();
    }

    public void Reset()
    {
        // Chunks are found on the first Reset, and the same array is reused afterwards, so chunks
        // created later are left out.
        if (_chunks == null)
        {
            _chunks = FindObjectsOfType<zenvevo_chunk>();
        }

        foreach (zenvevo_chunk c in _chunks)
        {
            Debug.Log("CHunk reset");
            c.Reset();
        }

        if (_debrisPool)
        {
            _debrisPool.DeactivateAll();
        }

        if (_audioPool)
        {
            _audioPool.StopAudio();
        }

        if (_rubble)
        {
            _rubble.Reset();
        }

        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();

        foreach (zenvevo_ChargeNew c in charges)
        {
            c._exploded = false;
        }

        ParticleSystem[] particles = FindObjectsOfType<ParticleSystem>();

        foreach (ParticleSystem p in particles)
        {
            p.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}
