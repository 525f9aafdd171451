using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Class for sending the raw input to the input controller
/// </summary>
public class BaseInput : Singleton<BaseInput> {
    private bool mouseMoving;
    private Vector3 lastMousePosition;


    void Start() {
        lastMousePosition = Input.mousePosition;
    }

    void Update() {

        // if mouse is pressed check if the mouse is moving or not
        if (Input.GetMouseButton(0)) {
            mouseMoving = (Input.mousePosition != lastMousePosition) ? true : false;

            // update the last known position of the mouse
            lastMousePosition = Input.mousePosition;
        }
    }

    /// <summary>
    /// Gets whether the input began this frame
    /// </summary>
    /// <returns></returns>
    public bool GetInputPressed() {
        return ((Input.touchCount >= 1 && Input.GetTouch(0).phase == TouchPhase.Began));
    }

    /// <summary>
    /// Gets the input this frame
    /// </summary>
    /// <returns></returns>
    public bool GetInput() {
        return (Input.touchCount >= 1);
    }

    /// <summary>
    /// Returns the input released this frame
    /// </summary>
    /// <returns></returns>
    public bool GetInputReleased() {

        // return true if all touches have ended
        foreach (Touch touch in Input.touches) {
            if (touch.phase != TouchPhase.Ended) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the screen position of the first touch
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPosition() {

        // return x and y position for the first touch
        if (Input.touchCount == 1) {
            return new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
        }
        else {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Returns true if the input is moving
    /// </summary>
    /// <returns></returns>
    public bool GetInputMoving() {
        return ((Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved));
    }

    /// <summary>
    /// Returns true if the zoom motion is happening this frame
    /// </summary>
    /// <returns></returns>
    public bool isZooming() {
        return (Input.touchCount == 2);
    }

    /// <summary>
    /// Gets the strength of the current zoom motion
    /// </summary>
    /// <returns></returns>
    public float GetZoomValue() {
        if (Input.touchCount == 2) {
            // get current touch input
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // calculate flexible position based on the touches movement
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float pinchingDistance = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float spreadingDistance = (touchZero.position - touchOne.position).magnitude;

            // calculate the difference between the distance
            return pinchingDistance - spreadingDistance;
        }
        else {
            return 0;
        }

    }

    /// <summary>
    /// Returns true if the input is over a UI element
    /// </summary>
    /// <returns></returns>
    public bool isPointerOverUIElement() {

        // If the touch index is above means there is a touch input.
        if (Input.touchCount > 0) {
            // if the touch input is hovering over a unity UI element.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                return true;
            }
        }

        return false;

    }
}
