/*
 * Steers an AI tank each physics step toward its current checkpoint and hands a steer/throttle
 * pair to TankMain_Scr. Three rays cast from an origin point (forward-left, forward,
 * forward-right) override the steering, and stop the throttle, when they hit anything outside the
 * tank's own hierarchy that is not tagged "Track". The same step may request a power-up, returns
 * the tank to start after it has sat almost still too long, and requests a shot when a tank-tagged
 * object lies ahead. When no checkpoint is set, it is looked up by the scene name "CheckPoint_0".
 */
using System.Collections.Generic;
using UnityEngine;

public class Bot_Scr : MonoBehaviour {
    private const float ANGLE_MOD = 60f;
    private const float MAX_STUCK_TIME = 6f;
    private const float POWER_UP_TIME = 6f;

    /// <summary>
    /// Compared with squared velocity, so this threshold means a speed of roughly 0.1 units per
    /// second.
    /// </summary>
    private readonly float STUCK_VELOCITY = 0.010000001f;

    private readonly List<string> IGNORED_TAGS = new List<string> {
        "Track"
    };

    [SerializeField] private float _rayLenghtForward = 5f;

    [SerializeField] private float _rayLenghtRight = 5f;

    [SerializeField] private TankMain_Scr _mainScr;

    [SerializeField] private float _sensForward = 5f;

    [SerializeField] private float _sensRight = 5f;

    [SerializeField] private Transform _originDotTrans;

    private float powerUpTimer;

    private bool _leftRay;

    private bool _forwardRay;

    private bool _rightRay;

    private Ray _ray = new Ray ();

    private Vector2 _moveVector = Vector2.zero;

    private float _stuckTime;

    private RaycastHit[] _hits;

    private int _incrementI;

    [SerializeField] private Transform _targetCheckpoint;

    public Transform GetCheckPoint () {
        return _targetCheckpoint;
    }

    public void SetCheckPoint (Transform targetCheckpoint) {
        _targetCheckpoint = targetCheckpoint;
    }

    private void FixedUpdate () {
        if (_mainScr.GetWin ()) {
            return;
        }

        if (!_targetCheckpoint) {
            _targetCheckpoint = GameObject.Find ("CheckPoint_0").transform;
        }

        var relativeVector = transform.InverseTransformPoint (_targetCheckpoint.transform.position);
        // Signed angle in degrees from the tank's forward axis to the checkpoint, positive when
        // the checkpoint is to the right.
        var handleAngle = Mathf.Atan2 (relativeVector.x, relativeVector.z) * Mathf.Rad2Deg;
        // Scales so that 60 degrees maps to 1; for example 30 degrees gives 0.5, and anything past
        // 60 degrees is clamped to 1 on the next line.
        handleAngle = handleAngle / ANGLE_MOD;

        // Multiplying by the previous step's throttle makes the steering target 0 when the forward
        // ray stopped the tank last step.
        var clampedAngle = Mathf.Clamp (handleAngle, -1f, 1f) * _moveVector.y;

        // Steering eases toward the target rather than jumping; with a 0.02 step and _sensRight 5,
        // it covers 10% of the gap each step.
        _moveVector.x = Mathf.Lerp (_moveVector.x, clampedAngle, Time.fixedDeltaTime * _sensRight);
        _moveVector.y = 1f;
        _ray.origin = _originDotTrans.position;

        // CheckRay only ever sets its flag to true, so all three must be cleared here before
        // casting.
        _leftRay = false;
        _forwardRay = false;
        _rightRay = false;

        CheckRay (_originDotTrans.forward - _originDotTrans.right, _rayLenghtRight, ref _leftRay);
        CheckRay (_originDotTrans.forward, _rayLenghtForward, ref _forwardRay);
        CheckRay (_originDotTrans.forward + _originDotTrans.right, _rayLenghtRight, ref _rightRay);

        // Runs at most once every six seconds; Random.Range(-10, 10) on ints returns -10..9, so 9
        // of the 20 values (45%) request a power-up.
        if (Time.time - powerUpTimer > POWER_UP_TIME) {
            powerUpTimer = Time.time;
            if (Random.Range (-10, 10) > 0) {
                _mainScr.SetPowerUp (true);
            }
        }

        // Obstacle rays override the smoothed steering: a left hit turns fully right, a right hit
        // turns fully left, and the left check wins when both hit.
        if (_leftRay) {
            _moveVector.x = 1f;
        } else if (_rightRay) {
            _moveVector.x = -1f;
        }

        if (_forwardRay) {
            _moveVector.y = 0f;
        } else {
            _moveVector.y = 1f;
        }
        _mainScr.SetMoveVector(_moveVector.x, _moveVector.y);
        CheckStuck ();
        CheckTarget ();
    }

    /// <summary>
    /// Sets the flag when any hit along the ray belongs to a different root object and carries no
    /// ignored tag. It uses the origin already stored in _ray, so FixedUpdate must set that first.
    /// </summary>
    private void CheckRay (Vector3 direction, float length, ref bool applyThisModification) {
        _ray.direction = direction;

        _hits = Physics.RaycastAll (_ray, length, ~0, QueryTriggerInteraction.Ignore);

        _incrementI = 0;

        while (_incrementI < _hits.Length) {
            if (_hits[_incrementI].transform.root != _originDotTrans.root &&
                !IGNORED_TAGS.Contains (_hits[_incrementI].collider.tag)) {
                applyThisModification = true;
            }

            _incrementI++;
        }
    }

    private void CheckStuck () {
        // Stillness adds up across steps; any step above the threshold resets the count, so only
        // continuous stillness for more than six seconds triggers ReturnToStart.
        if (_mainScr.GetRigidbody ().velocity.sqrMagnitude <= STUCK_VELOCITY) {
            _stuckTime += Time.deltaTime;
            if (_stuckTime > MAX_STUCK_TIME) {
                _stuckTime = 0;
                _mainScr.ReturnToStart ();
            }
        } else {
            _stuckTime = 0f;
        }
    }

    /// <summary>
    /// Casts 15 units along the tank's forward axis from the same origin as the obstacle rays, and
    /// asks to shoot if any hit's root is another object tagged "Tank". It never sets the shot back
    /// to false.
    /// </summary>
    private void CheckTarget () {
        _ray.direction = transform.forward;

        _hits = Physics.RaycastAll (_ray, 15f, ~0, QueryTriggerInteraction.Ignore);

        _incrementI = 0;

        while (_incrementI < _hits.Length) {
            if (_hits[_incrementI].transform.root != _originDotTrans.root &&
                _hits[_incrementI].transform.root.CompareTag ("Tank")) {
                _mainScr.SetShoot (true);
            }

            _incrementI++;
        }
    }
}
