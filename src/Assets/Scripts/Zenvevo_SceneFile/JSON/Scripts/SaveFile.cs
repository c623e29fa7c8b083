/*
 * Holds saved scene state as public fields: view mode, time scale, 2D and 3D camera settings,
 * charges and a starting index.
 */
using UnityEngine;

public class SaveFile
{
    public ViewMode _viewMode;

    public float _timeScale;

    public Vector2 _camera2dPos;
    public float _camera2dSize;

    public Vector3 _camera3dPos;
    public Quaternion _camera3dRot;
    public float _camera3dSpeed;

    public struct_charge[] _charges;

    public int _amountX;
    public int _amountY;

    public float _distanceX;
    public float _distanceY;

    public int _startingIndex;
}
