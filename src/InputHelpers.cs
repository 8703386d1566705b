/*
 * Wraps Unity input behind one shared instance so that scripted automation can replace the pointer
 * position and button. Setting MousePosition or calling PressMouse turns automation on, after
 * which real mouse and touch input are ignored; ReleaseMouse leaves automation on. GetDeviceUp
 * prefers the accelerometer and falls back to the keyboard axes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputHelpers
{
    public static InputHelpers Instance = new InputHelpers();

    private bool _automation;
    private Vector3 _mousePosition;
    private bool _mouseButton;


    private InputHelpers()
    {
        
    }

    public static Vector2 GetDeviceUp()
    {
        var acceleration = UnityEngine.Input.acceleration;
        // Both accelerometer axes must be nonzero; otherwise the Horizontal and Vertical axes are
        // used.
        if (acceleration.x != 0 && acceleration.y != 0)
            return new Vector2(-acceleration.x, -acceleration.y);
        
        var horizontal = Input.GetAxis("Horizontal");
        var vertical = Input.GetAxis("Vertical");
        return new Vector2(horizontal, vertical);
    }

    public bool AutomationEnabled
    {
        set
        {
            if (value && !_automation) {
                Debug.Log("WARNING: Input automation enabled.");
            }
            _automation = value;
        }
        get
        {
            return _automation;
        }
    }

    public Vector3 MousePosition
    {
        get
        {
            if (AutomationEnabled) {
                return _mousePosition;
            }
            if (UnityEngine.Input.touchCount == 0) {
                return UnityEngine.Input.mousePosition;
            }

            // With at least one touch, the first touch stands in for the mouse.
            return UnityEngine.Input.touches[0].position;
        }
        set
        {
            AutomationEnabled = true;
            _mousePosition = value;
        }
    }

    public bool GetMouseButton(int button)
    {
        // A pointer over a UI element reports the button as up, even under automation.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()) {
            return false;
        }

        return AutomationEnabled ? _mouseButton : UnityEngine.Input.GetMouseButton(button);
    }

    public void PressMouse()
    {
        _mouseButton = true;
        AutomationEnabled = true;
    }

    public void ReleaseMouse()
    {
        _mouseButton = false;
    }
}
