/*
 * Aims a tank's turret and gun at a target and fires projectiles that are moved step by step.
 * Shooting is the entry point: StartSettings finds the "Body/Tower" and "Body/Tower/Cannon"
 * transforms, then loads per-class parameters from a JSON resource into Tower, Cannon and
 * DepartThing. Guidance is meant to be called each frame: the tower turns only about its local Y
 * axis and the cannon only about its local X axis, each easing toward the target within its
 * borders. Shoot passes through Cannon, which allows one firing cycle at a time and hands
 * projectile spawning to DepartThing, with every coroutine running on the TankMain_Scr instance.
 */
using System.Collections;
using UnityEngine;

namespace Core.Tank
{
    [System.Serializable]
    public class Shooting
    {
        [SerializeField]
        [Header("Tank main script")]
        private TankMain_Scr _tankMainScr;

        private Vector3 _bufferVector3;

        [SerializeField]
        [Header("Tower")]
        private Tower _tower = new Tower();

        [SerializeField]
        [Header("Cannon")]
        private Cannon _cannon = new Cannon();

        [SerializeField]
        [Header("Depart things")]
        private DepartThing _departThing = new DepartThing();

        /// <summary>
        /// Transforms are assigned before parameters are loaded, and the cannon needs a
        /// "ShootPoint" child or Shoot has no spawn point.
        /// </summary>
        public void StartSettings(Transform selfTransform, TankMain_Scr tankMainScript,
            int classOfTank)
        {
            _tankMainScr =
            tankMainScript;
            _tower.StartSettings(selfTransform.FindChild("Body").FindChild("Tower"));
            _cannon.StartSettings(selfTransform.FindChild("Body").FindChild("Tower")
                .FindChild("Cannon"));
            SerializeParams(classOfTank);
        }
        /// <summary>
        /// The tower is turned first, so the cannon, a child of the tower, takes its LookAt from
        /// the tower's updated rotation.
        /// </summary>
        public void Guidance(Transform targetTrans, float deltaTime)
        {
            _tower.Guidance(targetTrans, deltaTime);
            _cannon.Guidance(targetTrans, deltaTime);
        }

        /// <summary>
        /// Does nothing while the cannon's previous firing cycle is still running.
        /// </summary>
        public void Shoot(float damage)
        {
            _cannon.Shoot(_tankMainScr, _departThing,damage);
        }

        /// <summary>
        /// The resource name is built from the class, so class 2 reads "Tank2ShootParams". A
        /// missing resource or bad JSON throws before any part is updated; the message is logged
        /// and Tower, Cannon and DepartThing keep their previous values.
        /// </summary>
        public void SerializeParams(int classOfTank)
        {
            try
            {
                var jsonFile = Resources.Load<TextAsset>("Tank" + classOfTank + "ShootParams");
                ShootingParams shootingParams = Newtonsoft.Json.JsonConvert.DeserializeObject<ShootingParams>(jsonFile.text);
                _tower.SerializeParams(shootingParams.TowerLeftBorder, shootingParams.TowerRightBorder,shootingParams.TowerSpeed);
                _cannon.SerializeParams(shootingParams.CannonUpBorder,
                shootingParams.CannonDownBorder, shootingParams.CannonSpeed,
                shootingParams.CannonBackForce, shootingParams.CannonBackForceSpeed,
                shootingParams.ShootRate);
                _departThing.SerializeParams(shootingParams.BulletName, shootingParams.BulletSum, shootingParams.BulletRate,
                shootingParams.BulletLife, shootingParams.BulletStartSpeed,
                new Vector3(shootingParams.GravityX, shootingParams.GravityY, shootingParams.GravityZ),
                shootingParams.ExplName, shootingParams.ExplLifeTime);
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        [System.Serializable]
        public class Tower
        {
            [SerializeField]
            [Header("Tower transform")]
            private Transform _trans;

            [SerializeField]
            [Header("Left border angle")]
            private float _lBorder;

            [SerializeField]
            [Header("Right border angle")]
            private float _rBorder;

            [SerializeField]
            [Header("Speed of tower")]
            private float _speed;

            private Vector3 _bufferVector3;

            public void StartSettings(Transform towerTransform)
            {
                _trans = towerTransform;
            }

            public void SerializeParams(float lBorder, float rBorder, float speed)
            {
                _lBorder = lBorder;
                _rBorder = rBorder;
                _speed = speed;
            }

            /// <summary>
            /// LookAt is used only to read the yaw that would face the target; the saved angles are
            /// then eased toward it and written back. The easing fraction is deltaTime times speed,
            /// so speed 2 at deltaTime 0.02 closes 4% of the gap per call.
            /// </summary>
            public void Guidance(Transform targetTrans, float deltaTime)
            {
                _bufferVector3 = _trans.localEulerAngles;
                _trans.LookAt(targetTrans);
                // Pitch and roll are zeroed so the tower only yaws.
                _bufferVector3.x = 0;
                _bufferVector3.y = Mathf.LerpAngle(
                    _bufferVector3.y, _trans.localEulerAngles.y, deltaTime * _speed);
                // Euler angles come back in 0..360; shifting values above 180 makes 350 become
                // -10, so it can be compared with signed borders.
                if (_bufferVector3.y > 180)
                {
                    _bufferVector3.y -= 360;
                }
                // The left border acts as the lower bound and the right border as the upper bound.
                _bufferVector3.y = Mathf.Clamp(_bufferVector3.y, _lBorder, _rBorder);
                _bufferVector3.z = 0;
                _trans.localEulerAngles = _bufferVector3;
            }
        }

        [System.Serializable]
        public class Cannon
        {
            [SerializeField]
            [Header("Cannon transform")]
            private Transform _trans;

            [SerializeField]
            [Header("Up border angle")]
            private float _upBorder;

            [SerializeField]
            [Header("Down border angle")]
            private float _downBorder;

            [SerializeField]
            [Header("Speed of cannon")]
            private float _speed;

            [SerializeField]
            [Header("Backforce")]
            private float _backForce;
            
            [SerializeField]
            [Header("Backforce speed")]
            private float _backForceSpeed;

            [SerializeField]
            [Header("Shoot point")]
            private Transform _shootPointTrans;
            
            [SerializeField]
            [Header("Shoot rate")]
            private float _shootRate;
            /// <summary>
            /// Rest local position captured in StartSettings; recoil is measured from it.
            /// </summary>
            private Vector3 _startPosition;
            private Vector3 _bufferVector3;
            /// <summary>
            /// Non-null while a firing cycle is running and serves as the lock that Shoot checks.
            /// </summary>
            private IEnumerator _shootEnum;

            public void StartSettings(Transform cannonTrans)
            {
                _trans = cannonTrans;
                _shootPointTrans = _trans.FindChild("ShootPoint");
                _startPosition = _trans.localPosition;
            }

            public void SerializeParams(float upBorder, float downBorder, float speed, float backForce, float backForceSpeed, float shootRate)
            {
                _upBorder = upBorder;
                _downBorder = downBorder;
                _speed = speed;
                _backForce = backForce;
                _backForceSpeed = backForceSpeed;
                _shootRate = shootRate;
            }

            /// <summary>
            /// Same easing and clamping as the tower, but on pitch. In Unity a negative X angle
            /// tilts the barrel up, so the up border is the lower bound of the clamp.
            /// </summary>
            public void Guidance(Transform targetTrans, float deltaTime)
            {
                _bufferVector3 = _trans.localEulerAngles;
                _trans.LookAt(targetTrans);
                _bufferVector3.x = Mathf.LerpAngle(
                    _bufferVector3.x, _trans.localEulerAngles.x, deltaTime * _speed);
                if (_bufferVector3.x > 180)
                {
                    _bufferVector3.x -= 360;
                }
                _bufferVector3.x = Mathf.Clamp(_bufferVector3.x, _upBorder, _downBorder);
                _bufferVector3.y = 0;
                _bufferVector3.z = 0;
                _trans.localEulerAngles = _bufferVector3;
                // Pulls the cannon back toward its rest position at deltaTime times
                // _backForceSpeed per call, undoing the recoil applied in Shoot.
                _trans.localPosition = Vector3.Lerp(_trans.localPosition,
                    _startPosition, deltaTime * _backForceSpeed);
            }

            public void Shoot(TankMain_Scr tankMainScr, DepartThing departThing,float damage)
            {
                if (_shootEnum != null)
                {
                    return;
                }
                _shootEnum = ShootEnum(tankMainScr, departThing, damage);
                tankMainScr.StartCoroutine(_shootEnum);
                // Recoil pushes the cannon back along its forward axis by _backForce world units.
                _trans.position -= _trans.forward * _backForce;
            }

            /// <summary>
            /// A cycle lasts _shootRate seconds: with 2, SetShoot(false) and SendBytes run after 1
            /// s and the cannon can fire again after 2 s. The volley runs as its own coroutine, so
            /// it can outlast the cycle.
            /// </summary>
            private IEnumerator ShootEnum(TankMain_Scr tankMainScr, DepartThing departThing,float damage)
            {
                tankMainScr.StartCoroutine(departThing.StartFly(tankMainScr,_shootPointTrans,damage));
                yield return new WaitForSeconds(_shootRate/2);
                tankMainScr.SetShoot(false);
                tankMainScr.SendBytes();
                yield return new WaitForSeconds(_shootRate / 2);
                // Clearing the field releases the lock so the next Shoot can start.
                _shootEnum = null;
            }
        }

        [System.Serializable]
        public class DepartThing
        {
            [SerializeField]
            [Header("Depart thing")]
            private GameObject _departThing;

            [SerializeField]
            [Header("Sum of things")]
            private int _thingsSum;
            
            [SerializeField]
            [Header("Rate of things")]
            private float _thingsRate;

            [SerializeField]
            [Header("Lifetime")]
            private float _lifeTime;

            [SerializeField]
            [Header("Start speed")]
            private float _startSpeed;

            [SerializeField]
            [Header("Gravity")]
            private Vector3 _gravity;
            
            [SerializeField]
            [Header("Explosion prefab")]
            private GameObject _explosionPref;

            [SerializeField]
            [Header("Explosion lifetime")]
            private float _explLifeTime;
            private int _incrementI;

            /// <summary>
            /// Prefab names are resolved with Resources.Load, which gives null for a name that is
            /// not found.
            /// </summary>
            public void SerializeParams(string departThing, int thingSum, float thingsRate, 
                float lifeTime, float startSpeed, Vector3 gravity,string explosionPref,
                float explLifeTime)
            {
                _departThing = Resources.Load<GameObject>(departThing);
                _thingsSum = thingSum;
                _thingsRate = thingsRate;
                _lifeTime = lifeTime;
                _startSpeed = startSpeed;
                _gravity = gravity;
                _explosionPref = Resources.Load<GameObject>(explosionPref);
                _explLifeTime = explLifeTime;
            }

            /// <summary>
            /// Spawns _thingsSum projectiles _thingsRate seconds apart, each moved by its own Fly
            /// coroutine; 3 and 0.1 fire at 0, 0.1 and 0.2 s. For the player each projectile counts
            /// as one shot in accuracy; a count of zero fires nothing.
            /// </summary>
            public IEnumerator StartFly(TankMain_Scr tankMainScr, Transform shootPointTrans,float damage)
            {
                for(int _incrementI = 0; _incrementI< _thingsSum; _incrementI++)
                {
                    tankMainScr.PlayAudioShot();
                    if (tankMainScr.GetPlayer())
                    {
                        MenuManager.Instance.AddAccuracy(1, 0);
                    }
                    tankMainScr.StartCoroutine(Fly(tankMainScr, shootPointTrans,damage));
                    yield return new WaitForSeconds(_thingsRate);
                }
            }

            private IEnumerator Fly(TankMain_Scr tankMainScr, Transform shootPointTrans,float damage)
            {
                // The projectile starts at the shoot point's position and rotation.
                GameObject bufferGO = Object.Instantiate(_departThing);
                Transform bulletTrans = bufferGO.transform;
                bufferGO.transform.position = shootPointTrans.position;
                bufferGO.transform.rotation = shootPointTrans.rotation;
                float startTime = Time.time;
                Vector3 oldPos = bulletTrans.position;
                // Speed is kept as distance per physics step, so 100 at a fixed step of 0.02 is 2
                // units.
                float speed = _startSpeed * Time.fixedDeltaTime;
                Vector3 newPos = bulletTrans.position + bulletTrans.forward * speed + _gravity * Time.fixedDeltaTime;
                Ray ray = new Ray(bulletTrans.position, bulletTrans.forward);
                RaycastHit hit;
                // Each step casts a ray along the projectile's forward axis as long as the last
                // step, against all layers and ignoring triggers; a hit ends the loop.
                while (!Physics.Raycast(ray, out hit, speed, -1,QueryTriggerInteraction.Ignore))
                {
                    // Gravity is added as a fixed displacement per step, not as growing velocity.
                    // Turning the projectile toward the new point bends its forward axis, so the
                    // path curves over time.
                    newPos = bulletTrans.position + bulletTrans.forward * speed + _gravity * Time.fixedDeltaTime;
                    bulletTrans.LookAt(newPos);
                    bulletTrans.position = newPos;
                    // The next ray length becomes the real distance of this step, gravity
                    // included.
                    speed = Vector3.Distance(oldPos, newPos);
                    oldPos = bulletTrans.position;
                    yield return new WaitForFixedUpdate();
                    // Past its lifetime the projectile stops without a hit.
                    if (Time.time - startTime >= _lifeTime)
                    {
                        break;
                    }
                    ray.origin = bulletTrans.position;
                    ray.direction = bulletTrans.forward;
                }
                Object.Destroy(bufferGO);
                // The lifetime test separates a hit from a timeout; hit is only read in the hit
                // case.
                if (Time.time - startTime < _lifeTime)
                {
                    bufferGO = Object.Instantiate(_explosionPref,hit.point, Quaternion.LookRotation(hit.normal, Vector3.up));
                    Object.Destroy(bufferGO, _explLifeTime);
                    // A collider tagged "Shield" gets the explosion but passes no damage on.
                    if (!hit.transform.CompareTag("Shield"))
                    {
                        IDamageable hittedTank = hit.transform.GetComponentInParent<IDamageable>();
                        if (hittedTank != null)
                        {
                            // A target whose root has an active "Ball" child takes no damage.
                            if (!hit.transform.root.FindChild("Ball").gameObject.activeSelf)
                            {
                                // Hit accuracy and frags are counted only for the player; a frag
                                // counts when the damage is at least the target's health, checked
                                // before the damage is applied.
                                if (tankMainScr.GetPlayer())
                                {
                                    MenuManager.Instance.AddAccuracy(0, 1);
                                    if (damage >= hit.transform.GetComponentInParent<TankMain_Scr>().GetHealth())
                                    {
                                        MenuManager.Instance.AddFrags();
                                    }
                                }
                                hittedTank.Damage(damage);
                            }
                        }
                    }
                }
            }
        }
    }
}
