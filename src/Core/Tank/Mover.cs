/*
 * Drives a tank rigidbody from a 2D input: x turns it with torque about the tank's up axis and y
 * pushes it along its forward axis. StartSettings finds child transforms by fixed names, builds
 * four Truck objects (two per side, where a missing rear track mesh leaves that Truck without a
 * renderer), and then loads tuning from a JSON text asset in Resources for the tank class. Each
 * Move call first sways the body and scrolls the track textures. It then adds force and torque
 * only when isMove is set, at least one Truck ray touches ground, and the current speed is under
 * its cap. Bonuses from AddMove and AddRot are added to the base values at that point.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

namespace Core.Tank
{
    [Serializable]
    public class Mover
    {
        [SerializeField]
        [Header("Transform of tank")]
        private Transform _selfTrans;

        [SerializeField]
        [Header("RigidBody of tank")]
        private Rigidbody _selfRB;

        [SerializeField]
        [Header("MAX move speed")]
        [Range(0f, 25f)]
        private float _speedMoveMax;

        [SerializeField]
        [Header("speed of move change")]
        [Range(50000f, 1000000f)]
        private float _speedMove;

        [SerializeField]
        [Header("MAX rotation speed")]
        [Range(0f, 10f)]
        private float _speedRotMax;

        [SerializeField]
        [Header("speed of rotation change")]
        [Range(50000f, 1000000f)]
        private float _speedRot;

        [SerializeField]
        [Header("Center of mass")]
        private Vector3 _centerMass;

        [SerializeField]
        [Header("Trucks")]
        private Truck[] _trucks;

        /// <summary>
        /// Has no SerializeField, so it is set only from the loaded parameters.
        /// </summary>
        [Header("Rot stop force")]
        [Range(0f, 1f)]
        private float _rotStopForce;

        [SerializeField]
        [Header("Body")]
        private Body _body = new Body();

        /// <summary>
        /// The *Act fields are recomputed on each Move as base plus bonus and are not kept between
        /// calls.
        /// </summary>
        private float _speedMoveMaxAct;
        private float _speedMoveMaxAdd;

        private float _speedMoveAct;
        private float _speedMoveAdd;

        private float _speedRotMaxAct;
        private float _speedRotMaxAdd;

        private float _speedRotAct;
        private float _speedRotAdd;

        private Vector3 _actSpeed;
        private Vector3 _oldSpeed;
        private Vector3 _deltaSpeed;

        private bool _isFly;

        private int _incrementI;

        private float _bufferFloat;

        /// <summary>
        /// Maps control to the rotation cap, speed to the move cap, axel to the move force, and
        /// speedRot to the turn strength; a later SerializeParams overwrites all four.
        /// </summary>
        public void SetStats(float control, float speed, float axel, float speedRot)
        {
            _speedRot = speedRot;
            _speedRotMax = control;
            _speedMoveMax = speed;
            _speedMove = axel;
        }

        public void StartSettings(Transform selfTransform, Rigidbody selfRB, int classOfTank)
        {
            _selfTrans = selfTransform;
            _selfRB = selfRB;

            _body.StartSettings(_selfTrans.FindChild("Body"));
            Transform buf = _selfTrans.FindChild("CollidersAndDots");
            Transform rightRayDot = buf.FindChild("RightRayDot");
            Transform leftRayDot = buf.FindChild("LeftRayDot");

            // Trucks 0 and 2 share the right ray dot and trucks 1 and 3 the left, so both trucks
            // on a side report the same ground contact.
            _trucks = new Truck[4];
            _trucks[0] = new Truck();
            buf = _selfTrans.FindChild("Track_R");
            // Front tracks accept either name, so a tank may use a single "Track_R" or a split
            // "Track_R_F"/"Track_R_B" pair.
            if (buf == null) buf = _selfTrans.FindChild("Track_R_F");
            _trucks[0].StartSettings(rightRayDot, buf.GetComponent<MeshRenderer>());

            _trucks[1] = new Truck();
            buf = _selfTrans.FindChild("Track_L");
            if (buf == null) buf = _selfTrans.FindChild("Track_L_F");
            _trucks[1].StartSettings(leftRayDot, buf.GetComponent<MeshRenderer>());

            _trucks[2] = new Truck();
            buf = _selfTrans.FindChild("Track_R_B");
            if(buf != null)
            {
                _trucks[2].StartSettings(rightRayDot, buf.GetComponent<MeshRenderer>());
            }
            else
            {
                _trucks[2].StartSettings(rightRayDot, null);
            }

            _trucks[3] = new Truck();
            buf = _selfTrans.FindChild("Track_L_B");
            if (buf != null)
            {
                _trucks[3].StartSettings(leftRayDot, buf.GetComponent<MeshRenderer>());
            }
            else
            {
                _trucks[3].StartSettings(leftRayDot, null);
            }

            //load params
            SerializeParams(classOfTank);
        }

        public void Move(Vector2 moveVector, bool isMove, float deltaTime)
        {
            // Velocity is converted to tank-local axes so that the spring sway follows forward,
            // side and vertical acceleration.
            _actSpeed = _selfTrans.InverseTransformDirection(_selfRB.velocity);
            // Acceleration as a finite difference; for example forward speed going from 5 to 6
            // over a 0.02 step gives 50 on z. deltaTime must not be zero.
            _deltaSpeed = (_actSpeed - _oldSpeed)/deltaTime;
            _oldSpeed = _actSpeed;
            _body.Springs(_deltaSpeed, deltaTime);

            for (_incrementI = 0; _incrementI < _trucks.Length; _incrementI++)
            {
                // The track scroll runs even when isMove is false or the tank is airborne.
                _trucks[_incrementI].TruckRot(moveVector, deltaTime);
            }

            _selfRB.centerOfMass = _centerMass;

            if (!isMove) return;

            // The loop stops at the first grounded truck, so _isFly ends true only when every
            // truck is off the ground.
            for (_incrementI = 0; _incrementI < _trucks.Length; _incrementI++)
            {
                _isFly = _trucks[_incrementI].isFly();
                if (!_isFly) break;
            }

            if (_isFly) return;

            _speedMoveMaxAct = _speedMoveMax + _speedMoveMaxAdd;
            _speedMoveAct = _speedMove + _speedMoveAdd;

            //move
            _bufferFloat = _selfTrans.InverseTransformDirection(_selfRB.velocity).z;
            // Comparing squares ignores direction; with a cap of 10, a speed of 12 either way (144
            // against 100) gets no force at all.
            if (_bufferFloat*_bufferFloat < _speedMoveMaxAct*_speedMoveMaxAct)
            {
                // Turning reduces thrust: y=1, x=1 and _rotStopForce 0.3 give 0.7 of full thrust.
                // Mathf.Sign(0) is 1, so y=0 with x=1 gives -0.3, a slight backward push.
                _selfRB.AddForce(_selfTrans.forward * (moveVector.y - Mathf.Sign(moveVector.y) * Mathf.Abs(moveVector.x * _rotStopForce)) * _speedMoveAct * deltaTime);
            }

            _speedRotMaxAct = _speedRotMax + _speedRotMaxAdd;
            _speedRotAct = _speedRot + _speedRotAdd;
            //rot
            _bufferFloat = _selfTrans.InverseTransformDirection(_selfRB.angularVelocity).y;
            // Same squared cap check, applied to the yaw rate around the tank's local up axis.
            if (_bufferFloat*_bufferFloat < _speedRotMaxAct*_speedRotMaxAct)
            {
                _selfRB.AddTorque(_selfTrans.up * moveVector.x * _speedRotAct * deltaTime);
            }
        }

        /// <summary>
        /// Replaces the previous bonus rather than adding to it, so AddMove(0, 0) clears it.
        /// </summary>
        public void AddMove(float speedMoveMaxAdd, float speedMoveAdd)
        {
            _speedMoveMaxAdd = speedMoveMaxAdd;
            _speedMoveAdd = speedMoveAdd;
        }

        /// <summary>
        /// Likewise replaces the rotation bonus; AddRot(0, 0) returns to the base values.
        /// </summary>
        public void AddRot(float speedRotMaxAdd, float speedRotAdd)
        {
            _speedRotMaxAdd = speedRotMaxAdd;
            _speedRotAdd = speedRotAdd;
        }

        /// <summary>
        /// Loads "Tank" + class + "Params". Any failure is logged. If a step after deserialization
        /// fails, the fields assigned before it keep their new values.
        /// </summary>
        public void SerializeParams(int classOfTank)
        {
            try
            {
                var file = Resources.Load<TextAsset>("Tank" + classOfTank + "Params");
                MoverParams pi = JsonConvert.DeserializeObject<MoverParams>(file.text);

                _speedMoveMax = pi.SpeedMoveMax;
                _speedMove = pi.SpeedMove;

                _speedRotMax = pi.SpeedRotMax;
                _speedRot = pi.SpeedRot;

                _centerMass = new Vector3(pi.CenterMaxX, pi.CenterMaxY, pi.CenterMaxZ);

                // Right-side trucks get the right ray length and inverse setting, and left-side
                // trucks get the left ones.
                _trucks[0].SerializeParams(pi.LenghtOfRayRight, pi.InverseRight, pi.NumOfMaterial);
                _trucks[1].SerializeParams(pi.LenghtOfRayLeft, pi.InverseLeft, pi.NumOfMaterial);
                _trucks[2].SerializeParams(pi.LenghtOfRayRight, pi.InverseRight, pi.NumOfMaterial);
                _trucks[3].SerializeParams(pi.LenghtOfRayLeft, pi.InverseLeft, pi.NumOfMaterial);

                Vector3 lenghOfSprings = new Vector3(pi.LenghOfSpringsX, pi.LenghOfSpringsY, pi.LenghOfSpringsZ);
                _body.SerializeParams(lenghOfSprings, pi.PowerOfSprings);

                _rotStopForce = pi.RotStopForce;
            }
             catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// One track: a ground ray from a shared dot, plus an optional renderer whose texture is
        /// scrolled as the tank moves.
        /// </summary>
        [Serializable]
        public class Truck
        {
            [SerializeField]
            [Header("Offset of ray")]
            private Transform _originOfRayTrans;

            [SerializeField]
            [Header("Lenght of ray")]
            [Range(0.1f, 2f)]
            private float _lenghtOfRay;

            [SerializeField]
            [Header("Truck MeshRenderer")]
            private MeshRenderer _meshRenderer;

            [SerializeField]
            [Header("Direction of truck")]
            [Range(-1f, 1f)]
            private int _inverse;

            [SerializeField]
            [Header("Num of material")]
            [Range(0f, 1f)]
            private int _numOfMaterial;

            private Ray _ray;
            
            public void StartSettings(Transform originOfRayTrans, MeshRenderer meshRenderer)
            {
                _originOfRayTrans = originOfRayTrans;
                _meshRenderer = meshRenderer;
            }

            public void SerializeParams(float lenghtOfRay, int inverse, int numOfMaterial)
            {
                _lenghtOfRay = lenghtOfRay;
                _inverse = inverse;
                _numOfMaterial = numOfMaterial;
            }

            public void TruckRot(Vector2 moveVector, float deltaTime)
            {
                if (_meshRenderer != null)
                {
                    // Moves the vertical texture offset by (x * _inverse - y) * deltaTime, so that
                    // driving forward at y=1 with a 0.02 step raises it by 0.02 and turning
                    // scrolls the two sides in opposite directions when their inverse signs
                    // differ. The horizontal offset is reset to 0.
                    moveVector.y = _meshRenderer.materials[_numOfMaterial].GetTextureOffset("_MainTex").y - (moveVector.x * _inverse - moveVector.y) * deltaTime;
                    moveVector.x = 0;
                    _meshRenderer.materials[_numOfMaterial].SetTextureOffset("_MainTex", moveVector);
                }
            }

            public bool isFly()
            {
                _ray.origin = _originOfRayTrans.position;
                _ray.direction = -_originOfRayTrans.up;

                // Counts as flying when nothing within _lenghtOfRay straight below the dot is hit;
                // only colliders on layers in mask 9 count.
                return !Physics.Raycast(_ray, _lenghtOfRay, 9);
            }
        }

        /// <summary>
        /// Sways the visible body against acceleration and springs it back toward the local
        /// position recorded at start.
        /// </summary>
        [Serializable]
        public class Body
        {
            [SerializeField]
            [Header("Body transform")]
            private Transform _bodyTransform;

            [SerializeField]
            [Header("Lenght of springs")]
            private Vector3 _lenghOfSprings;

            [SerializeField]
            [Header("Power of springs")]
            private float _powerOfSprings;

            [SerializeField]
            [HideInInspector]
            private Vector3 _startPosition;

            public void StartSettings(Transform bodyTransform)
            {
                _bodyTransform = bodyTransform;
                // The rest position is recorded once here, so StartSettings must run before
                // Springs.
                _startPosition = _bodyTransform.localPosition;
            }

            public void SerializeParams(Vector3 lenghOfSprings, float powerOfSprings)
            {
                _lenghOfSprings = lenghOfSprings;
                _powerOfSprings = powerOfSprings;
            }

            public void Springs(Vector3 deltaSpeed, float deltaTime)
            {
                // Each axis moves opposite to the acceleration; for example z acceleration 50 with
                // a spring length of 0.001 shifts the body by -0.05.
                deltaSpeed.x = -deltaSpeed.x * _lenghOfSprings.x;
                deltaSpeed.y = -deltaSpeed.y * _lenghOfSprings.y;
                deltaSpeed.z = -deltaSpeed.z * _lenghOfSprings.z;

                _bodyTransform.localPosition += deltaSpeed;

                deltaTime *= _powerOfSprings;

                // Pulls back toward the rest position by a fraction deltaTime * _powerOfSprings on
                // each call.
                _bodyTransform.localPosition = Vector3.Lerp(_bodyTransform.localPosition, _startPosition, deltaTime);
            }
        }
    }
}
