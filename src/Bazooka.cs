/*
 * Loads an element-specific rocket onto the bazooka's port and fires it at a target. Loading picks
 * the fire, ice or light rocket for attribute 1, 2 or 3, parks it as a kinematic child of the port
 * and picks the matching muzzle effect. Fire detaches the rocket, and LaunchRocket gives it a
 * fixed-speed velocity and configures its RocketController. It then places a range marker at the
 * target, passes on the muzzle effect and fires. Fire does nothing while no rocket is held.
 */
using UnityEngine;
using Ixvovik.Protocol;

public class Bazooka : BaseItem
{
    Transform _port;
    GameObject _rocket;

    public float chestScale;
    public float chestScaleCrit;
    GameObject portEffet;

    void Awake()
    {
        _port = transform.Find("port");
    }
    public void Loading(int attribute)
    {
        // Only attributes 1 to 3 create a rocket, and a rocket already held is reused whatever
        // attribute is passed.
        if(_rocket == null)
        {
            if (attribute == 1)
            {
                _rocket = Instantiate(Resources.Load("Item/fire_rocket"), Vector3.zero, Quaternion.identity) as GameObject;
            }
                
            else if (attribute == 2)
            {
                _rocket = Instantiate(Resources.Load("Item/ice_rocket"), Vector3.zero, Quaternion.identity) as GameObject;
            }
               
            else if (attribute == 3)
            {
                _rocket = Instantiate(Resources.Load("Item/light_rocket"), Vector3.zero, Quaternion.identity) as GameObject;
            }
            
        }
        _rocket.transform.SetParent(_port);
        _rocket.transform.localPosition = Vector3.zero;
        _rocket.transform.localRotation = Quaternion.identity;

        if (Application.loadedLevelName == "City03")
        {
            Transform bullet = _rocket.transform.FindChild("cannonball");
            bullet.transform.Rotate(Vector3.up * -180f);
        }
        Rigidbody r = _rocket.GetComponent<Rigidbody>();

        r.isKinematic = true;
        r.useGravity = false;
        // The muzzle effect follows the attribute passed in this call, even when an older rocket
        // was reused.
        if (attribute == 1)
        {
            portEffet = _port.FindChild("Arms_Grenade_muzzle").gameObject;
        }
        if (attribute == 2)
        {
            portEffet = _port.FindChild("Arms_Ice_muzzle").gameObject;
        }
        if (attribute == 3)
        {
            portEffet = _port.FindChild("Arms_D_muzzle").gameObject;
        }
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
        // The normalized direction times 15 gives a constant speed of 15 at any distance, unlike
        // the ball launcher's distance-scaled velocity.
        r.velocity = direction.normalized*15;

        r.isKinematic = false;
        r.useGravity = false;
      
        RocketController rc = _rocket.GetComponent<RocketController>();
        rc._damageRadius = range;
        rc._damage = damage;
        rc.Init(skillId);
        rc._acOwner = _acOwner;

        GameObject _rangDrawer = Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
        _rangDrawer.GetComponent<Projector>().orthographicSize = rc._damageRadius;
        // Plain assignment puts the marker exactly on the target and discards the prefab's own
        // position.
        _rangDrawer.transform.position = position;
     
        rc._rangDrawer = _rangDrawer;

        // Hands over the muzzle effect chosen in Loading.
        rc.PortEffect = portEffet;
        rc.Fire(position);
    }
}
