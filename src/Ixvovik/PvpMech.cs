/*
 * Starts an EotManager effect carrying _changeSpeed on match participants who come near this
 * object, and turns it off when they move away. Each LateUpdate walks the match's participant
 * list. It acts only for the local player, or for offline players when this client is host.
 * Participants within squared distance 5 get the effect and are recorded in _objids; recorded ones
 * farther away have it turned off. Nothing runs once the match has ended.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ixvovik
{
    public enum PVP_MECH_TYPE
    {
        MECH_HEAL = 0,
        BULLET_CHANGE_SPEED = 1,
    };
    public class PvpMech : HObject
    {
        public PVP_MECH_TYPE mechType;
        public float _changeSpeed;

        private Collider _collider;
        private Transform _tranform;
        private int _effectID = -1;
        /// <summary>
        /// Object IDs this instance started an effect on; only these ones have their effect turned
        /// off here.
        /// </summary>
        private List<int> _objids = new List<int>();

        private void Awake()
        {
            _tranform = transform;
        }
        void LateUpdate()
        {
            if(PvpManager.IsPvPEnd)
            {
                return;
            }
            for (int i = 0; i < PvpManager._matchRandomNtfData.enemies.Count; i++)
            {
                bool sendreq = false;

                ActionController ac = (ActionController)HObjectManager.GetObjByNetID(PvpManager._matchRandomNtfData.enemies[i].netId);
                if (ac != null)
                {
                    if( ac._aiAgent.IsLocalPlayer)
                    {
                        sendreq = true;
                    }
                    else if (ac._aiAgent.IsOfflinePlayer)
                    {
                        if (PvpManager.IsHost)
                        {
                            sendreq = true;
                        }
                    }
                }
                // ac is non-null whenever sendreq is true, so the IsAlived check never
                // dereferences null.
                if (sendreq && ac.IsAlived)
                {
                    Vector3 diss = ac.transform.position - _tranform.position;
                    float dis = diss.sqrMagnitude;
                    // Drops an entry whose effect has already ended, so a participant still in
                    // range can be given the effect again on this same pass.
                    if (_objids.Contains(ac.ObjID) && !EotManager.HasEffectOn(ac.ObjID))
                    {
                        _objids.Remove(ac.ObjID);
                    }
                    // dis is squared, so the radius is sqrt(5), about 2.24 units; an offset of
                    // (2,0,1) gives 4+0+1=5, which is not below 5 and so counts as out of range.
                    if (dis < 5 && !EotManager.HasEffectOn(ac.ObjID)
                        && !_objids.Contains(ac.ObjID))
                    {
                        _objids.Add(ac.ObjID);
                        _effectID = EotManager.OnEffect(-1, ac.ObjID, _changeSpeed);
                    }
                    else if (dis >= 5 && 
                        EotManager.HasEffectOn(ac.ObjID)
                        && _objids.Contains(ac.ObjID))
                    {
                        EotManager.OffEffect(ac.ObjID);
                        _objids.Remove(ac.ObjID);
                        _effectID = -1;
                    }
                }
            }
        }
        void OnDestroy()
        {
            _objids.Clear();
        }
    }
}
