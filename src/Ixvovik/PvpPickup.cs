using UnityEngine;


namespace Ixvovik
{
    public class PvpPickup : HItem
    {
        protected Collider _collider;
        bool _inWait = false;
        bool _canCollide = false;
        float _waitTime = 10;

        public override bool BeActive
        {
            get { return _beActive && _displayObj != null && this._canCollide; }
        }

        protected override void Awake()
        {
            base.Awake();
            _collider = GetComponent<Collider>();
            _collider.enabled = false;
        }

        protected override void OnSpawn()
        {
            _collider.enabled = true;
            _inWait = false;
            this._canCollide = true;
        }
        public override float TakeDamage(Pawn targ, float damage)
        {
            return 0;
        }

        public override bool OnUpdate(float deltaTime)
        {
            if (_beActive)
            {
                _timeCounter -= deltaTime;
                if (_timeCounter <= 0)
                {
                    _collider.enabled = false;
                    return false;
                }
            }
            else if (_inWait)
            {
                if (_waitTime > 0)
                {
                    _waitTime -= Time.deltaTime;
                    if (_waitTime <= 0)
                    {
                        _owner.OnPickup(this, null);
                    }
                }
            }
            return true;
        }
        public override void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false)
        {

        }

        void OnTriggerEnter(Collider other)
        {
            if (PvpManager.IsPvPEnd)
            {
                return;
            }

            if (_beActive && _displayObj != null && this._canCollide)
            {
                Debug.Log("_canCollide:"+_canCollide + "  NetID:"+NetID);
                ActionController ac = ActorManager.Instance.GetActorByCollider(other);
                if (ac != null)
                {
                    if (ac._aiAgent.IsLocalPlayer || ac._aiAgent.IsOfflinePlayer)
                    {
                        this._canCollide = false;
                        _owner.OnPickup(this, ac);
                    }
#if UNITY_EDITOR
                    else
                    {
                        Debug.Log("not local player.....");
                    }
#endif
                }
#if UNITY_EDITOR
                else
                {
                    Debug.Log("invalid player.....");
                }
#endif
            }
        }

        protected override void OnDie()
        {
            this._canCollide = false;
            _inWait = false;
            if (_displayObj != null)
                _displayObj.SetActive(false);

            if (_collider != null)
                _collider.enabled = false;
        }

        public override void SetToWaiting()
        {
            _inWait = true;
            _waitTime = _lifeTime + 2;
        }
    }



}
