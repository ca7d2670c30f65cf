/*
 * Scrolls the renderer's main texture continuously, picking a new random x and y speed in
 * [-_maxSpeed, _maxSpeed] every _changePeriod seconds.
 */
using UnityEngine;

public class TextureRotator : MonoBehaviour
{
    private MeshRenderer _meshRend;
	[SerializeField]
	private float _changePeriod;
	[SerializeField]
	private float _maxSpeed;
	private float _timer;
	private Vector2 _newRotation;

    void Start ()
    {
        _meshRend = GetComponent<MeshRenderer>();
    }

	private void Update()
	{
		// _timer and _newRotation start at zero, so the texture does not move until the first
		// period has passed.
		if (Time.timeSinceLevelLoad - _timer > _changePeriod)
		{
			_timer = Time.timeSinceLevelLoad;
			_newRotation.x = Random.Range(-_maxSpeed, _maxSpeed);
			_newRotation.y = Random.Range(-_maxSpeed, _maxSpeed);
		}
		// Multiplying by deltaTime makes the speed offset units per second, independent of frame
		// rate.
		_meshRend.material.SetTextureOffset("_MainTex", _meshRend.material.GetTextureOffset("_MainTex") + _newRotation * Time.deltaTime);
	}
}
