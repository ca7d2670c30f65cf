/*
 * Makes a camera follow a target. Each CameraPur call turns the camera to face the target, adds a
 * rotation offset, and eases it toward an offset point given in the target's local space. An
 * upward raycast from the target lowers that point by a delta height while something overhead is
 * within the offset's height, and the drop is blended in over time. StartSettings must run first:
 * it assigns both transforms and loads the tuning from a JSON text asset in Resources, chosen by
 * tank class.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Core.Tank
{
    [Serializable]
    public class CameraClass
    {
        [SerializeField]
        [Header("Speed of camera")]
        [Range(0f, 15f)]
        private float _speed;

        /// <summary>
        /// Has no SerializeField, so its value comes only from SerializeParams.
        /// </summary>
        [Header("Speed of camera for change height")]
        [Range(0f, 15f)]
        private float _speedOfChangeHeight;

        [SerializeField]
        [Header("Transform of target")]
        private Transform _targetTrans;

        [SerializeField]
        [Header("Transform of camera")]
        private Transform _selfTrans;

        [SerializeField]
        [Header("OffSet position of camera")]
        private Vector3 _offSetPos;

        [SerializeField]
        [Header("OffSet rotation of camera")]
        private Vector3 _offSetRot;

        [SerializeField]
        [Header("Delta height of camera")]
        private float _deltaHeight;

        /// <summary>
        /// Current smoothed downward shift, moving between 0 and _deltaHeight.
        /// </summary>
        private float _newDist;

        private RaycastHit[] _raycastHits;

        public void StartSettings(Transform targetTransform, Transform cameraTransform, int classOfTank)
        {
            _targetTrans = targetTransform;
            _selfTrans = cameraTransform;
            SerializeParams(classOfTank);
        }

        public void CameraPur(float deltaTime)
        {
            // The ray is as long as the vertical offset, so only objects between the target and
            // the camera's nominal height count.
            _raycastHits = Physics.RaycastAll(_targetTrans.position, Vector3.up, _offSetPos.y, ~0, QueryTriggerInteraction.Ignore);
            float buf = 0f;

            for (int i = 0; i < _raycastHits.Length; i++)
            {
                // The first hit whose root is not the target transform sets the wanted drop; with
                // no such hit the drop eases back to 0.
                if (_raycastHits[i].transform.root != _targetTrans)
                {
                    buf = _deltaHeight;
                    break;
                }
            }

            // For example, with a drop of 2, _speedOfChangeHeight 5 and a 0.02 step, each call
            // closes 10% of the remaining gap.
            _newDist = Mathf.Lerp(_newDist, buf, deltaTime * _speedOfChangeHeight);
            deltaTime *= _speed;
            _selfTrans.LookAt(_targetTrans.position);
            // The offset is applied after LookAt, so it tilts the camera relative to the look
            // direction.
            _selfTrans.localEulerAngles += _offSetRot;
            // The follow point rotates with the target because the offset goes through
            // TransformVector; the lerp factor is deltaTime times _speed.
            _selfTrans.position = Vector3.Lerp(_selfTrans.position, _targetTrans.position + _targetTrans.TransformVector(_offSetPos) - Vector3.up * _newDist, deltaTime);
        }

        /// <summary>
        /// Loads the asset "Tank" + class + "CamParams", for example "Tank2CamParams". Any failure,
        /// such as a missing asset or bad JSON, is only logged, and the fields keep their previous
        /// values because deserialization happens before any assignment.
        /// </summary>
        public void SerializeParams(int classOfTank)
        {
            try
            {
                var file = Resources.Load<TextAsset>("Tank" + classOfTank + "CamParams");
                CamParams pi = JsonConvert.DeserializeObject<CamParams>(file.text);

                _speed = pi.Speed;
                _speedOfChangeHeight = pi.SpeedOfChangeHeight;

                _offSetPos = new Vector3(pi.OffSetPosX, pi.OffSetPosY, pi.OffSetPosZ);
                _offSetRot = new Vector3(pi.OffSetRotX, pi.OffSetRotY, pi.OffSetRotZ);

                _deltaHeight = pi.DeltaHeight;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }
}
