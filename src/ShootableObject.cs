/*
 * Reports its box to GameManager once, when it falls below y -0.2 or touches the tagged plane,
 * whichever comes first.
 */
using UnityEngine;

public class ShootableObject : MonoBehaviour
{
    bool hitToPlane;

    public void Update()
    {
        if (hitToPlane == false)
        {
            if(transform.position.y < -0.2f)
            {
                hitToPlane = true;
                GameManager.instance.aBoxDropped();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The shared hitToPlane flag keeps both paths from reporting the same box twice.
        if (hitToPlane == false && other.tag == "Plane")
        {
            hitToPlane = true;
            GetComponent<Rigidbody>().isKinematic = true;
            GameManager.instance.aBoxDropped();
        }
    }
}
