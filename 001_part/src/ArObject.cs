/*
 * Lets a placed object be pinch-scaled and swipe-rotated by touch, easing scale changes in over
 * several frames. Scale reads two touches and turns the change in finger distance into a target
 * scale through SetScale. Update then moves the real scale toward that target each frame. Rotate
 * adds one finger's horizontal drag to a stored yaw. Scale and Rotate are only driven from
 * outside, and they index Input.GetTouch directly, so they need two touches and one touch
 * respectively.
 */
using UnityEngine;

public class ArObject : MonoBehaviour
{
    float lastDistance;
    float newDistance;
    float touchScale;

    float baseScale;
    float newScale;
    
    float startTime;
    bool moving;

    float scaleSpeed = 0.4f;
    float rotateSpeed = 0.4f;

    float scale = 1;

    void Start()
    {
        // The authored size is halved first, and its x component becomes the uniform base, target
        // and current scale, so SetScale's limits are relative to this halved size.
        transform.localScale /= 2;
        scale = newScale = baseScale = transform.localScale.x;
        rotation = transform.eulerAngles.y;
    }

    Vector3 correctionVector = new Vector3(0,-1,0);
    void Update()
    {
        if(newScale != scale)
        {
            Debug.Log("New scale");
            // Each frame closes a fraction Time.deltaTime*10 of the gap to newScale, which holds
            // until the scale is within 0.001 of it.
            scale = Mathf.Lerp(scale, newScale, Time.deltaTime*10);
            Debug.Log("Scale : " + scale);
            transform.localScale = new Vector3(scale, scale, scale);
            // Snapping the target to the current value once the gap is under 0.001 ends the easing
            // and its logging.
            if (Mathf.Abs(newScale - scale) < 0.001f) newScale = scale;
        }
    }

    public void Scale()
    {
        Touch touch1 = Input.GetTouch(0);
        Touch touch2 = Input.GetTouch(1);
        Debug.Log("Beginning of scale");
        // On a Began frame of either finger only the reference distance is stored, so nothing
        // scales on the first touch frame.
        if(touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
        {
            lastDistance = Vector2.Distance(touch1.position, touch2.position);
            Debug.Log("Initial Distance : " + lastDistance);
        }  
        else if(touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
        {
            newDistance = Vector2.Distance(touch1.position, touch2.position);
            if(newDistance < 0.01f)
                return;
            // Worked case: fingers going from 300 to 350 pixels apart give 50/250 = 0.2, and
            // SetScale then adds 0.2 × 0.4 = 0.08 to the target. Storing the new distance makes
            // each move frame count only its own change.
            touchScale = (newDistance - lastDistance) / 250f;
            lastDistance = newDistance;
            Debug.Log("new Distance : " + lastDistance);
            SetScale(touchScale);
        }
    }

    float rotation;

    public void Rotate()
    {
        if(!StaticDatas.IsPointerOverUI())
        {
            Touch finger = Input.GetTouch(0);
            Debug.Log("Rotate..." + finger.phase);
            if(finger.phase == TouchPhase.Moved && finger.deltaPosition.magnitude>5)
            {
                Debug.Log("Rotating...");
                // A rightward drag (positive x delta) lowers the yaw: 10 pixels gives -4 degrees.
                // Both Moved branches apply the same change; the magnitude test only picks the log
                // message.
                rotation += -finger.deltaPosition.x * rotateSpeed;
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotation, transform.localEulerAngles.z);
            }
            else if(finger.phase == TouchPhase.Moved)
            {
                Debug.Log("Rotating... magnitude < 5");
                rotation += -finger.deltaPosition.x * rotateSpeed;
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotation, transform.localEulerAngles.z);
            }
            else if (finger.deltaPosition.magnitude > 5)
                Debug.Log("Magnitude 5");
            else Debug.Log("Nothing Work");
        }
    }

    public void SetScale(float scaleValue)
    {
        // The step is added to the current, possibly still-easing scale, then clamped to a quarter
        // to four times the base; with base 0.5 that is 0.125 to 2.
        newScale = scale + scaleValue * scaleSpeed;
        newScale = Mathf.Clamp(newScale, baseScale/4, baseScale*4);
    }

}
