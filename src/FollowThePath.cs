/*
 * Moves this object through the waypoints array in order at moveSpeed units per second and stops
 * after the last one. Start snaps the object onto the first waypoint, so waypoints must hold at
 * least one entry.
 */
using UnityEngine;

public class FollowThePath : MonoBehaviour
{

    [SerializeField] private float moveSpeed = 2f;
    [SerializeField] Transform[] waypoints;

    private float currentSpeed;



    private int waypointIndex = 0;

    // Start is called before the first frame update
    void Start()
    { 
        currentSpeed = moveSpeed;
        transform.position = waypoints[waypointIndex].transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    private void Move()
    {
        if (waypointIndex <= waypoints.Length - 1)
        {
            transform.position = Vector2.MoveTowards(transform.position, waypoints[waypointIndex].transform.position, moveSpeed * Time.deltaTime);

            if (transform.position == waypoints[waypointIndex].transform.position)
            {
                waypointIndex++;
                // Zero speed holds the object still for one frame at each reached waypoint. On the
                // next frame it has not reached the new target, so currentSpeed is restored.
                moveSpeed = 0;
            }
            else
            {
                moveSpeed = currentSpeed;
            }
        }
    }
}
