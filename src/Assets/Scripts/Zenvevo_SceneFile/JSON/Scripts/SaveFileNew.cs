/*
 * Same state as SaveFile, but with struct_chargeNew entries and no X or Y amounts or distances.
 */
using UnityEngine;

public class SaveFileNew
{
    public ViewMode _viewMode;

    public float _timeScale;

    public Vector2 _camera2dPos;
    public float _camera2dSize;

    public Vector3 _camera3dPos;
    public Quaternion _camera3dRot;
    public float _camera3dSpeed;

    public struct_chargeNew[] _charges;

    public int _startingIndex;
}
