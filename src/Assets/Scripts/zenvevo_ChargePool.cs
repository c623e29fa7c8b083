/*
 * Keeps one scene-wide pool of inactive charge objects. Awake makes the first instance the static
 * Instance and destroys later copies. Start builds _poolSize inactive prefab copies under a new
 * container, and GetPooledCharge hands them out.
 */
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_ChargePool : MonoBehaviour {

    public static zenvevo_ChargePool Instance;

    [SerializeField]
    private GameObject _chargePrefab;

    public List<GameObject> _chargePool;
    public int _poolSize;

    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else {
            Destroy(gameObject);
        }
    }

	void Start () {
        _chargePool = new List<GameObject>();

        GameObject chargeContainer = new GameObject("Charge Container");

        for (int i = 0; i < _poolSize; i++) {
            GameObject charge = Instantiate(_chargePrefab);
            charge.transform.parent = chargeContainer.transform;
            charge.SetActive(false);
            _chargePool.Add(charge);
        }
	}

    public GameObject GetPooledCharge()
    {
        for (int i = 0; i < _chargePool.Count; i++)
        {
            // Destroyed entries test false and are skipped. Returns null when every remaining
            // charge is active, and the caller must activate the result or the next call returns
            // it again.
            if (_chargePool[i] && !_chargePool[i].activeInHierarchy)
            {
                return _chargePool[i];
            }
        }
        return null;
    }
}
