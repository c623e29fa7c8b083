/*
 * Declares serializable option sets for detonator placement, view mode and charge editing; each
 * first member is the default.
 */
using UnityEngine;

[System.Serializable]
public enum DetonatorLocation { None, Bottom, Middle, Top, BottomTop }

[System.Serializable]
public enum ViewMode { view2D, view3D }

[System.Serializable]
public enum ChargeMode { createCharges, connectCharges };
