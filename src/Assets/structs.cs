/*
 * Holds per-charge data in two serializable structs; the second adds a plain position and a
 * connected flag. Both store connections twice, as an object list and as an index array.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct struct_charge
{
    public int _index;
    public bool _active;
    public bool _selected;
    public float _diameter;
    public float _length;
    public float _angle;
    public Vector3 _position3d;
    public Quaternion _rotation;
    public float _explosionAmount;
    public float _explosionForce;
    public float _delay;
    public float _totalDelay;
    /// <summary>
    /// Copying the struct copies only this list reference, so all copies share one list.
    /// </summary>
    public List<zenvevo_charge> _connectedCharges;
    public int[] _connectedIndexes;
}


[System.Serializable]
public struct struct_chargeNew
{
    public int _index;
    public bool _active;
    public bool _selected;
    public float _diameter;
    public float _length;
    public float _angle;
    public Vector3 _position;
    public Vector3 _position3d;
    public Quaternion _rotation;
    public float _explosionAmount;
    public float _explosionForce;
    public float _delay;
    public float _totalDelay;
    public List<zenvevo_ChargeNew> _connectedCharges;
    /// <summary>
    /// Arrays are references too, so struct copies see the same index elements.
    /// </summary>
    public int[] _connectedIndexes;
    public bool _connected;
}
