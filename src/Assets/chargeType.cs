/*
 * Declares the serializable charge kinds; None is the zero value a new field starts with.
 */
using UnityEngine;


[System.Serializable]
public enum ChargeType { None, Dynamite, ANFO };
