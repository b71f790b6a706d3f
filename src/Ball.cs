/*
 * Launches a ball from a click position and, once it touches the tagged plane, freezes its
 * physics, sinks it slowly and asks GameManager to remove it after about a second.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{

    private float deathTimer = 1;
    private bool hitToPlane;

    /// <summary>
    /// The y gain is tiered by click height. Example: y = 1.5 uses 200, giving force (150, 400,
    /// 1000) for x = 1.5; y = -1 uses 50, so the vertical force is 50.
    /// </summary>
    public void shoot(Vector2 clickPos)
    {
        float verticalMultiplier = 200;
        if (clickPos.y > 2)
        {
            verticalMultiplier = 100;
        }
        else if(clickPos.y > 1)
        {
            verticalMultiplier = 200;
        }
        else if (clickPos.y < 0)
        {
            verticalMultiplier = 50;
        }

        this.GetComponent<Rigidbody>().AddForce(new Vector3(100 * clickPos.x, 100 + verticalMultiplier * clickPos.y, 1000));
    }

    void Update()
    {
        if(hitToPlane)
        {
            deathTimer -= Time.deltaTime;
            transform.position -= new Vector3(0, 0.5f * Time.deltaTime, 0);

            if(deathTimer < 0)
            {
                GameManager.instance.destroyBall(this);
            }

        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!hitToPlane && other.tag == "Plane")
        {
            hitToPlane = true;
            // Stopping physics here lets Update alone move the ball down.
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
