/*
 * Turns mouse drags or multi-touch into splats on the fluid. Update is throttled to
 * FluidBehavior.MinUpdateTime and reads the pointer. While the left button is held inside the
 * fluid rect and outside the menu bar, it converts position and movement into fractions of the
 * fluid rect and passes them to the subclass's UpdateSplat. Splat strength scales with the average
 * frame time, capped at MaxDelta. _previousPosition is zeroed while the button is up, which marks
 * the start of each drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Input = UnityEngine.Input;

public abstract class FluidSplatManipulator : MonoBehaviour
{
    public float SplatRadius = 5;
    public float SplatValue = 1;
    /// <summary>
    /// Caps both the frame time used for strength and each component of the per-frame movement in
    /// fluid coordinates.
    /// </summary>
    private const float MaxDelta = 0.05f;

    /// <summary>
    /// Starts at the default DateTime, so the first Update always passes the throttle.
    /// </summary>
    DateTime _prevUpdateTime;

    private Vector2 _previousPosition = Vector2.zero;
    private FrameRateCounter _frameRateCounter = new FrameRateCounter();
    private FluidBehavior _fluid;
    private RectTransform _fluidRectTransform;
    private RectTransform _menuBarRectTransform;

    protected FluidSplatManipulator() { }

    /// <summary>
    /// An object tagged MenuBar must exist in the scene, or Start throws.
    /// </summary>
    private void Start()
    {
        _fluid = FluidBehavior.FindInScene();
        _fluidRectTransform = _fluid.GetComponent<RectTransform>();
        var menuBar = GameObject.FindGameObjectWithTag("MenuBar");
        _menuBarRectTransform = menuBar.GetComponent<RectTransform>();

    }

    protected abstract void UpdateSplat(FluidBehavior fluid, float splatRadiusInFluidCoords, float splatValue, Vector2 positionInFluidCoords, Vector2 deltaPositionInFluidCoords);

    private void Update()
    {
        // Quit early if splat interval is too short
        var currentCallTime = DateTime.Now;
        var timeElapsedSinceLastUpdate = (currentCallTime - _prevUpdateTime).TotalSeconds;
        
        if (timeElapsedSinceLastUpdate < FluidBehavior.MinUpdateTime)
        {
            return;
        }
        _prevUpdateTime = currentCallTime;

        // The frame is captured before the zero-value check, so the average stays current while
        // splatting is off.
        _frameRateCounter.CaptureFrame();
        
        if (SplatValue == 0) {
            return;
        }
        
        var currentPosition = (Vector2)UnityEngine.Input.mousePosition;

        // With no stored position, this frame only records one, so no delta is measured from zero.
        if (_previousPosition == Vector2.zero) {
            _previousPosition = currentPosition;
            return;
        }

        if (UnityEngine.Input.GetMouseButton(0)) {
            var screenBounds = GetScreenBounds(_fluidRectTransform);
            var menuBounds = GetScreenBounds(_menuBarRectTransform);

            if (screenBounds.Contains(currentPosition) && !menuBounds.Contains(currentPosition)) {
                // SplatRadius 5 gives 5/12 ≈ 0.417, or 0.25 with the smaller emitter flag.
                var splatRadiusInFluidCoords = SplatRadius / 12f;
                if (GlobalFlags.SmallerFluidEmitter) {
                    splatRadiusInFluidCoords *= 0.6f;
                }

                // Example: an average frame time of 0.016 s and SplatValue 1 give 0.016 × 1 × 1.3
                // = 0.0208; frame times above 0.05 are capped.
                var splatValue = Mathf.Min(MaxDelta, _frameRateCounter.AverageTimeBetweenFrames()) * SplatValue * 1.3f;

                Vector2 deltaPositionInFluidCoords = Vector2.zero;
                Vector2 positionInFluidCoords = Vector2.zero;
                // With two or more touches, each touch inside the fluid and outside the menu
                // splats separately with its own deltaPosition, and this path doubles the delta
                // while the mouse path does not.
                if (UnityEngine.Input.multiTouchEnabled && UnityEngine.Input.touchCount > 1) {
                    foreach (var touch in UnityEngine.Input.touches) {
                        if (!screenBounds.Contains(touch.position) || menuBounds.Contains(touch.position)) {
                            continue;
                        }
                        deltaPositionInFluidCoords = touch.deltaPosition;
                        // Pixels become fractions of the fluid rect and each component is clamped
                        // to ±0.05; a 30-pixel move across a 600-pixel-wide rect gives exactly
                        // 0.05.
                        deltaPositionInFluidCoords = new Vector2(deltaPositionInFluidCoords.x / screenBounds.width, deltaPositionInFluidCoords.y / screenBounds.height);
                        deltaPositionInFluidCoords = new Vector2(Mathf.Clamp(deltaPositionInFluidCoords.x, -MaxDelta, MaxDelta), Mathf.Clamp(deltaPositionInFluidCoords.y, -MaxDelta, MaxDelta));

                        // Position relative to the rect's bottom-left corner, divided by the
                        // rect's size, gives 0..1 inside the rect.
                        positionInFluidCoords = touch.position - screenBounds.position;
                        positionInFluidCoords = new Vector2(positionInFluidCoords.x / screenBounds.width, positionInFluidCoords.y / screenBounds.height);
                        UpdateSplat(_fluid, splatRadiusInFluidCoords, splatValue, positionInFluidCoords, deltaPositionInFluidCoords * 2);
                    }
                } else {
                    deltaPositionInFluidCoords = currentPosition - _previousPosition; // Seemed to work better than Input.GetAxis("Mouse X");
                    deltaPositionInFluidCoords = new Vector2(deltaPositionInFluidCoords.x / screenBounds.width, deltaPositionInFluidCoords.y / screenBounds.height);
                    deltaPositionInFluidCoords = new Vector2(Mathf.Clamp(deltaPositionInFluidCoords.x, -MaxDelta, MaxDelta), Mathf.Clamp(deltaPositionInFluidCoords.y, -MaxDelta, MaxDelta));

                    positionInFluidCoords = (Vector2)UnityEngine.Input.mousePosition - screenBounds.position;
                    positionInFluidCoords = new Vector2(positionInFluidCoords.x / screenBounds.width, positionInFluidCoords.y / screenBounds.height);
                    UpdateSplat(_fluid, splatRadiusInFluidCoords, splatValue, positionInFluidCoords, deltaPositionInFluidCoords);
                }
            }

            // Stored only while pressed; releasing zeroes it, so the next press starts a new drag.
            _previousPosition = currentPosition;
        } else {
            _previousPosition = Vector3.zero;
        }
    }

    public static Rect GetScreenBounds(RectTransform rectTransform)
    {
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corners 0
        // and 2 span the rect; these match screen pixels for a screen-space overlay canvas.
        Vector3[] corners = new Vector3[4];


        rectTransform.GetWorldCorners(corners);

        Vector2 pos = corners[0];

        return new Rect(pos, corners[2]-corners[0]);
    }
}
