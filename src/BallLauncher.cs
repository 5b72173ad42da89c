/*
 * Loads a ball onto the launcher's port and launches it at a target point. Loading creates the
 * ball only when none is held and parks it as a kinematic child of the port. Fire detaches it, and
 * LaunchRocket gives it velocity and hands its RocketController the damage, radius, skill and
 * owner. It then places a range marker at the target and calls the controller's Fire. Fire does
 * nothing until Loading has created a ball.
 */
using UnityEngine;

public class BallLauncher : BaseItem
{
    Transform _port;
    GameObject _rocket;

    public float chestScale;
    public float chestScaleCrit;

    void Awake()
    {
        _port = transform.Find("port");
    }

    public void Loading()
    {
        if(_rocket == null)
        {
            _rocket = Instantiate(Resources.Load("Item/ball"), Vector3.zero, Quaternion.identity) as GameObject;
        }
        _rocket.transform.SetParent(_port);
        _rocket.transform.localPosition = Vector3.zero;
        _rocket.transform.localRotation = Quaternion.identity;

        Rigidbody r = _rocket.GetComponent<Rigidbody>();

        r.isKinematic = true;
        r.useGravity = false;
    }
    
    public override void Fire(Vector3 position, int skillId, int damage, float range)
    {
        if(_rocket != null)
        {
            _rocket.transform.SetParent(null);
            LaunchRocket(position, skillId, damage, range);
        }
    }

    void LaunchRocket(Vector3 position, int skillId, int damage, float range)
    {
        Vector3 direction = position - _port.position;
        
        Rigidbody r = _rocket.GetComponent<Rigidbody>();
        
        // The velocity equals the raw offset, so speed grows with distance: a target 10 units away
        // gives speed 10, reached in about one second since gravity is off.
        r.velocity = direction * 1;
        r.isKinematic = false;
        r.useGravity = false;

        RocketController bc = _rocket.GetComponent<RocketController>();
        bc._damageRadius = range;
        bc._damage = damage;
        bc.Init(skillId);
        bc._acOwner = _acOwner;

        GameObject _rangDrawer = Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
        _rangDrawer.GetComponent<Projector>().orthographicSize = bc._damageRadius;
        // Using += adds the target to the marker prefab's own position, so any offset stored in
        // the prefab is kept.
        _rangDrawer.transform.position += position; 

        bc._rangDrawer = _rangDrawer;
        
        bc.Fire(position);
    }
}
