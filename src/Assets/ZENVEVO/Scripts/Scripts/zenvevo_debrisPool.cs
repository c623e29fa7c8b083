/*
 * Makes _amountToPool inactive copies of the debris prefab under one new container in Start and
 * lends out the first copy not active in the hierarchy, or null when all are active; callers
 * activate what they take, and DeactivateAll returns every copy at once. SharedInstance points at
 * the last pool awoken.
 */
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_debrisPool : MonoBehaviour
{
    public static zenvevo_debrisPool SharedInstance;

    [SerializeField] private GameObject _debrisPrefab;

    public List<GameObject> _pooledObjects;
    public int _amountToPool;

    void Awake()
    {
        SharedInstance = this;
    }

    void Start()
    {
        _pooledObjects = new List<GameObject>();

        GameObject debrisContainer = new GameObject("Debris Container");

        for (int i = 0; i < _amountToPool; i++)
        {
            GameObject debris = Instantiate(_debrisPrefab);
            debris.transform.parent = debrisContainer.transform;
            debris.SetActive(false);
            _pooledObjects.Add(debris);
        }
    }

    public GameObject GetPooledObject()
    {
        foreach (GameObject debris in _pooledObjects)
        {
            if (!debris.activeInHierarchy)
            {
                return debris;
            }
        }
        return null;
    }

    public void DeactivateAll()
    {
        foreach (GameObject debris in _pooledObjects)
        {
            debris.SetActive(false);
        }
    }
}
