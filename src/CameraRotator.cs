/*
 * Makes a camera follow the player's tank from a fixed offset. StartSettings must be called first:
 * it finds the player tank, and only after that does FixedUpdate move the camera on each physics
 * step.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{
    [System.Serializable]
    public class TopCamera
    {
        [SerializeField]
        private Transform _camTrans;
        [SerializeField]
        private Vector3 _offsetPos;
        [SerializeField]
        private Vector3 _offsetRot;
        [SerializeField]
        private float _speed;

        private Transform _targetTrans;

        public void StartSettings()
        {
            // Takes the first tank whose GetPlayer() returns true and stops searching.
            foreach(TankMain_Scr tank in FindObjectsOfType<TankMain_Scr>())
                if(tank.GetPlayer())
                {
                    _targetTrans = tank.transform;
                    break;
                }
        }

        public void Pursuite(float deltaTime)
        {
            // Each step closes deltaTime * speed of the gap. With a speed of 5 and a 0.02 s step,
            // the camera covers 10% of the remaining distance to the target plus offset.
            _camTrans.position = Vector3.Lerp(_camTrans.position, _targetTrans.position + _offsetPos, deltaTime * _speed);
            // The rotation is a fixed Euler angle and is not aimed at the tank.
            _camTrans.rotation = Quaternion.Euler(_offsetRot);
        }
    }

    [SerializeField]
    private TopCamera _topCamera;

    private bool _allDone;

    public void StartSettings()
    {
        _topCamera.StartSettings();
        _allDone = true;
    }

    private void FixedUpdate()
    {
        if (!_allDone)
            return;
        _topCamera.Pursuite(Time.fixedDeltaTime);
    }
}
