/*
 * Pickup that bobs and swings in place. A touching tank that can move gets a random power-up
 * index, and a player's tank also has it shown in the menu. Any touching tank plays the pickup
 * sound, after which the pickup hides and is scheduled to reappear.
 */
using UnityEngine;

public class PowerUpGetter : MonoBehaviour
{
	private Vector3 _startPosition;
	private Quaternion _startRotation;
	private Transform _selfTrans;
	private AudioSource _audioSource;
	[SerializeField] private float _rebornTime = 5;
	[SerializeField] private byte _powerUpsNum = 4;
    [SerializeField] private float _heightAmplitude = 0.2f;
    [SerializeField] private float _heightSpeed = 3f;
    [SerializeField] private float _rotationAmplitude = 180f;
    [SerializeField] private float _rotationSpeed = 0.5f;

    private void Start()
    {
	    _audioSource = GetComponent<AudioSource>();
	    _selfTrans = transform;
	    _startPosition = _selfTrans.position;
	    _startRotation = _selfTrans.rotation;
    }

	private void Update ()
	{
        // Both offsets are computed from the pose stored in Start rather than added to the current
        // one, so the motion never drifts; height stays within plus or minus _heightAmplitude.
        _selfTrans.position = _startPosition + Vector3.up * Mathf.Sin(Time.time * this._heightSpeed) * this._heightAmplitude;
        _selfTrans.rotation = _startRotation * Quaternion.Euler(Vector3.up * Mathf.Sin(Time.time * this._rotationSpeed) * this._rotationAmplitude);
    }

	private void OnTriggerEnter(Collider collider)
	{
		TankMain_Scr actTank = collider.GetComponentInParent<TankMain_Scr>();
		if (actTank == null)
			return;

		if (actTank.GetMove())
		{
			// Integer Random.Range excludes its upper bound, so with _powerUpsNum 4 this yields 1
			// to 4 and never 0.
			var powerUpIndex = (byte)Random.Range(1, _powerUpsNum + 1);
			actTank.SetPowerUp(powerUpIndex);
			if (actTank.GetPlayer()) 
				MenuManager.Instance.SetNewPowerUp(powerUpIndex);
		}
		// Sound and hiding happen even for a tank that cannot move, so it still uses up the
		// pickup.
		actTank.PlayAudio(_audioSource.clip);
		Getting();
	}

	private void Getting()
	{
		// Schedules Active for _rebornTime seconds later, then hides the pickup.
		Invoke("Active",_rebornTime);
		gameObject.SetActive(false);
	}

	private void Active()
	{
		gameObject.SetActive(true);
	}
}
