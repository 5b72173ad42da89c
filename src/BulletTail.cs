/*
 * Moves a tail forward at speed and destroys it once it has covered the distance to the point
 * given to Init.
 */
using UnityEngine;

public class BulletTail : MonoBehaviour {
    public float speed = 50;
    public float forwardOffset = 3;

    Transform _cacheTransform;
    float _totalTime = 0;

    void Awake() {
        _cacheTransform = transform;
    }


    public void Init(Vector3 destPoint) {
        // Example: a point 100 units away at speed 50 gives 2 seconds. The distance is taken
        // before the forwardOffset jump. Without Init, _totalTime stays 0 and the tail is
        // destroyed on its first Update.
        _totalTime = Mathf.Abs( Vector3.Distance(destPoint, _cacheTransform.position) ) / speed;
        _cacheTransform.position += _cacheTransform.forward * forwardOffset;
    }

    void Update() {
        _cacheTransform.position += _cacheTransform.forward * speed * Time.deltaTime;
        _totalTime -= Time.deltaTime;
        if(_totalTime <= 0) {
            Destroy(gameObject);
        }
    }
}
