/*
 * Scales a charge's 2D sprite and its sphere collider to the charge's _diameter every frame.
 */
using UnityEngine;



public class zenvevo_chargeSprite : MonoBehaviour
{
    private SpriteRenderer _sprite;
    private zenvevo_charge _charge;
    private SphereCollider _collider;
    private float _size;
    private float _spriteSize;

    // Start is called before the first frame update
    void Start()
    {
	    _sprite = GetComponentInChildren<SpriteRenderer>();
	    _charge = GetComponent<zenvevo_charge>();
	    _collider = GetComponent<SphereCollider>();
	    
		_size = _charge._diameter;
		_spriteSize = _sprite.sprite.rect.width;
		
    }

    // Update is called once per frame
    void Update()
    {
	    _size = _charge._diameter;
	    // Dividing by five times the sprite's pixel width makes the scale follow the diameter
	    // whatever the image size, and the collider radius grows with it from 0.1.
	    _sprite.transform.localScale = new Vector3(_size, _size, 1) / (_spriteSize * 5);
	    _collider.radius = 0.1f + _sprite.transform.localScale.x/10;

    }
    
    

}
