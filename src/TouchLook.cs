/*
 * Turns this object from finger drags on the right two-thirds of the screen, yawing when axes is
 * MouseX and pitching otherwise. Start scales both sensitivities by the player's stored option.
 * Update moves a target angle by each drag and eases the rotation toward it. Drags are ignored
 * while a window is open or the player is dead.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class TouchLook : MonoBehaviour
{

    public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
    public RotationAxes axes;

    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    public float smoothing = 1.6f;

    /// <summary>
    /// Target angles in degrees; both start at 0 whatever the object's initial rotation.
    /// </summary>
    float rotationY = 0F;
    float rotationX = 0F;

    UIManager uiManager;
    PlayerController playerController;

    void Start()
    {
        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;

        OptionsMeasure sensitivityVal = (OptionsMeasure)PlayerPrefs.GetInt("Sensitivity");
        float multi = 1f;
        // VLow, Low, High and Ultra give 0.25, 0.5, 2 and 3, and any other stored value keeps 1.
        // With High, the default 15 becomes 30.
        switch (sensitivityVal)
        {
            case OptionsMeasure.VLow:
                multi = 0.25f;
                break;
            case OptionsMeasure.Low:
                multi = 0.5f;
                break;
            case OptionsMeasure.Ultra:
                multi = 3f;
                break;
            case OptionsMeasure.High:
                multi = 2f;
                break;
        }

        sensitivityX *= multi;
        sensitivityY *= multi;

        uiManager = GameObject.Find("UI Root").GetComponent<UIManager>();
        playerController = GameObject.Find("Player").GetComponent<PlayerController>();
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (!uiManager.WindowOpen())
            {
                if (!playerController.Dead)
                {
                    // Only the first touch that passes the checks below turns the view, because
                    // both branches return.
                    for (int i = 0; i < Input.touches.Length; i++)
                    {
                        Touch touch = Input.touches[i];
                        if (touch.phase != TouchPhase.Moved)
                            continue;

                        // Touches on the left third are skipped. With integer division, a
                        // 1280-pixel screen gives 213 * 2 = 426.
                        if (touch.position.x < Screen.width / 6 * 2)
                            continue;

                        // Horizontal moves of under 1 pixel are skipped, even in pitch mode where
                        // only the vertical delta is used.
                        if (touch.deltaPosition.x > -1 && touch.deltaPosition.x < 1)
                            continue;

                        float rotX = touch.deltaPosition.x * 0.1f;
                        float rotY = touch.deltaPosition.y * 0.1f;

                        if (axes == RotationAxes.MouseX)
                        {
                            // The delta is scaled by 0.1 and capped at ±1, so one frame moves the
                            // target by at most sensitivityX degrees. A 30-pixel drag gives 3,
                            // capped to 1, which is 15 degrees at the default.
                            rotX = Mathf.Clamp(rotX, -1.0f, 1.0f);
                            // The target moves on only while it stays within 90° of the current
                            // rotation, so a fast swipe can't run it out of reach. The lerp factor
                            // at 60 fps with smoothing 1.6 is about 0.104 per frame.
                            float targetX = rotationX + rotX * sensitivityX;
                            if (Quaternion.Angle(Quaternion.Euler(0, targetX, 0), transform.localRotation) < 90f)
                                rotationX = targetX;
                            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, rotationX, 0), Time.deltaTime * 10 / smoothing);
                            return;
                        }
                        else
                        {
                            // Any mode other than MouseX, MouseXAndY included, lands here.
                            rotY = Mathf.Clamp(rotY, -1.0f, 1.0f);
                            // The value is negated because a positive x Euler angle tilts the view
                            // down. The pitch stays within minimumY..maximumY and, as above, moves
                            // on only within 90° of the current rotation.
                            float targetY = Mathf.Clamp(rotationY + rotY * sensitivityY * -1, minimumY, maximumY);
                            if (Quaternion.Angle(Quaternion.Euler(targetY, 0, 0), transform.localRotation) < 90f)
                                rotationY = targetY;
                            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(rotationY, 0, 0), Time.deltaTime * 10 / smoothing);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the Mouse X and Mouse Y axes instead of touch deltas. It returns early when a touch is
    /// not moving, or when a touch on the left third is alone or its partner lies in the right
    /// quarter of the screen.
    /// </summary>
    void Update2()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                Touch touch = Input.touches[i];
                if (touch.phase != TouchPhase.Moved)
                    return;

                if (touch.position.x < Screen.width / 6 * 2)
                {
                    if (Input.touchCount > 1)
                    {
                        int touchIndex = i == 0 ? 1 : 0;
                        Touch secondTouch = Input.touches[touchIndex];

                        if (secondTouch.position.x > Screen.width / 4 * 3)
                            return;
                    }
                    else
                        return;
                }
            }
        }
        else
            return;

        if (axes == RotationAxes.MouseXAndY)
        {
            // This local rotationX hides the field and is rebuilt from the current yaw on each
            // call.
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, rotationX, 0), Time.deltaTime * 10 / smoothing);
        }
        else if (axes == RotationAxes.MouseX)
        {
            rotationX += Input.GetAxis("Mouse X") * sensitivityX;

            if (Quaternion.Angle(Quaternion.Euler(0, rotationX, 0), transform.localRotation) < 90f)
            {
                transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, rotationX, 0), Time.deltaTime * 10 / smoothing);
            }
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(-1 * rotationY, 0, 0), Time.deltaTime * 10 / smoothing);
        }
    }

    /// <summary>
    /// Divides X by 4 and Y by 2. ResetSensitivity multiplies them back, so the two must be called
    /// in pairs or the values drift.
    /// </summary>
    void LowerSensitivity()
    {
        sensitivityX /= 4f;
        sensitivityY /= 2f;
    }

    void ResetSensitivity()
    {
        sensitivityX *= 4f;
        sensitivityY *= 2f;
    }
}
