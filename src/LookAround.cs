/*
 * Each frame places moveView 20% of the way from this object toward the mouse's world position.
 * For example, an object at (0,0) and a mouse at (10,5) give (2,1), and the Vector2 result sets z
 * to 0.
 */
using UnityEngine;

public class LookAround : MonoBehaviour
{
    public Transform moveView;

    private Resolution res;

    private Vector2 centerOfScreen;

    private Vector2 pointOfView;

    private float powerOfChangeView = 0.2f;

    public Camera cameraForChangePos;

    void Start()
    {
        if(moveView == null)
        {
            // GetComponentInChildren also searches this object itself, so the fallback is normally
            // this object's own Transform.
            moveView = GetComponentInChildren<Transform>();
        }

        res = Screen.currentResolution;
        centerOfScreen = new Vector2(res.width / 2, res.height / 2);
    }

    void Update()
    {
        ChangePosition();
    }

    private void ChangePosition()
    {
        pointOfView = cameraForChangePos.ScreenToWorldPoint(Input.mousePosition);

         moveView.position = Vector2.Lerp(transform.position, pointOfView, powerOfChangeView);
    }
}
