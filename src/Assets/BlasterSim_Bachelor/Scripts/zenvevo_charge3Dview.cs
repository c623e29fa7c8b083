/*
 * Sizes, tilts and places the 3D hole and charge meshes of one charge every frame, using the
 * values from SetValues and the charge's _position3d.
 */
using UnityEngine;

public class zenvevo_charge3Dview : MonoBehaviour
{

	[SerializeField] private GameObject _holeMesh;
	[SerializeField] private GameObject _chargeMesh;

	[SerializeField] private zenvevo_charge _charge;
	private float _diameter;
	private float _length;
	private float _angle;

	private Vector3 _worldOffset;

    // Start is called before the first frame update
    void Start()
    {
	    _charge = GetComponent<zenvevo_charge>();
	    _worldOffset = zenvevo_GameWorld.GetOffset();

    }

    // Update is called once per frame
    void Update()
    {
	    UpdateMesh();

    }

    public void SetValues(float diameter, float length, float angle)
    {
	    _diameter = diameter;
	    _length = length;
	    _angle = angle;
    }

    void UpdateMesh()
    {

	    // The hole uses diameter/500 and the charge diameter/1000, so the hole is drawn twice as
	    // wide as the charge.
	    _holeMesh.transform.localScale = new Vector3(_diameter /500, .025f, _diameter / 500);
	    _chargeMesh.transform.localScale = new Vector3(_diameter /1000, _length / 2, _diameter /1000);

	    _chargeMesh.transform.eulerAngles = new Vector3(-_angle, 0, 0);
	    
	    _holeMesh.transform.position = _charge._position3d;
	    // Shifting along the tilted up axis by half the length hangs the charge mesh below the
	    // hole along its angle.
	    _chargeMesh.transform.position = _charge._position3d - (_chargeMesh.transform.up * _length / 2);

    }
}
