/*
 * Switches the UI between a landscape and a portrait arrangement. Start looks up the panels by
 * GameObject name, records the colour grid's length and applies the layout for the current
 * orientation. Update then compares against the last snapshot each frame and rearranges only when
 * the orientation flips. Landscape puts the fluid-type toggles in a column on the left edge and
 * the colour strip at the right edge; portrait moves them to rows along the bottom and the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenOrientationLayoutManager : MonoBehaviour
{
	private ScreenOrientationHelper _screenOrientation = new ScreenOrientationHelper();
	private CanvasScaler _canvasScaler;
	private RectTransform _fluidPanelTransform;
	private ScrollRect _fluidColorScrollRect;
	private RectTransform _fluidColorScrollTransform;
	private RectTransform _fluidColorGridTransform;
	private GridLayoutGroup _fluidColorGridLayout;
	private RectTransform _fluidTypeTransform;
	private GridLayoutGroup _fluidTypeLayout;
	/// <summary>
	/// The colour grid's long dimension, read once from its height at Start; it becomes the grid's
	/// height in landscape and its width in portrait, so the value survives each swap.
	/// </summary>
	private float _fluidColorGridLength;

	void Start ()
	{
		_canvasScaler = gameObject.GetComponent<CanvasScaler>();

		// GameObject.Find matches active objects by name only; a missing or inactive object makes
		// the next GetComponent call throw.
		var fluidPanel = GameObject.Find("FluidPanel");
		_fluidPanelTransform = fluidPanel.GetComponent<RectTransform>();

		var fluidColorScrollRect = GameObject.Find("FluidColorScrollRect");
		_fluidColorScrollRect = fluidColorScrollRect.GetComponent<ScrollRect>();
		_fluidColorScrollTransform = fluidColorScrollRect.GetComponent<RectTransform>();

		var fluidColorGrid = GameObject.Find("FluidColorGrid");
		_fluidColorGridTransform = fluidColorGrid.GetComponent<RectTransform>();
		_fluidColorGridLayout = fluidColorGrid.GetComponent<GridLayoutGroup>();

		_fluidColorGridLength = _fluidColorGridTransform.sizeDelta.y;

		var fluidTypeToggles = GameObject.Find("FluidTypeToggles");
		_fluidTypeTransform = fluidTypeToggles.GetComponent<RectTransform>();
		_fluidTypeLayout = fluidTypeToggles.GetComponent<GridLayoutGroup>();

		// Snapshot taken before the initial layout so the first Update sees no change and does not
		// apply it again.
		_screenOrientation.RememberCurrentOrientation();

		if (ScreenOrientationHelper.IsPortraitMode())
		{
			SetPortraitLayout();
		}
		else
		{
			SetLandscapeLayout();
		}
	}

	private void Update()
	{
		UpdateLayout();
	}

	private void UpdateLayout()
	{
		if (_screenOrientation.BecameLandscapeMode)
		{
			SetLandscapeLayout();
		}
		else if (_screenOrientation.BecamePortraitMode)
		{
			SetPortraitLayout();
		}

		// Refreshed every frame, so each flip triggers exactly one rearrangement.
		_screenOrientation.RememberCurrentOrientation();
	}

	private void SetLandscapeLayout()
	{
		// The reference resolution swaps with the orientation (800x600 here, 600x800 in portrait)
		// so the canvas scales against the matching aspect.
		_canvasScaler.referenceResolution = new Vector2(800f, 600f);
		// Insets the fluid panel 75 units on the left and right, leaving room for the 70-unit
		// toggle column and the 70-unit colour strip.
		_fluidPanelTransform.offsetMin = new Vector2(75f, 0f);
		_fluidPanelTransform.offsetMax = new Vector2(-75f, 0f);
		
		_fluidColorScrollRect.vertical = true;
		_fluidColorScrollRect.horizontal = false;
		// Only x is reset; y keeps its current value.
		_fluidColorScrollTransform.anchoredPosition = new Vector2(0f, _fluidColorScrollTransform.anchoredPosition.y);
		_fluidColorScrollTransform.anchorMin = new Vector2(1f, 0f);
		_fluidColorScrollTransform.sizeDelta = new Vector2(70f, -6f);
		// Resetting the grid's position returns the scrolled content to its start.
		_fluidColorGridTransform.anchoredPosition = new Vector2(0f, 0f);
		_fluidColorGridTransform.sizeDelta = new Vector2(70f, _fluidColorGridLength);
		_fluidColorGridLayout.padding = new RectOffset(0, 0, 0, 0);
		_fluidColorGridLayout.spacing = new Vector2(0, 6);
		// Only the constraint type changes; the constraint count keeps its scene value.
		_fluidColorGridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

		_fluidTypeTransform.sizeDelta = new Vector2(70f, 0f);
		_fluidTypeTransform.anchorMin = new Vector2(0f, 0f);
		_fluidTypeTransform.anchorMax = new Vector2(0f, 1f);
		_fluidTypeTransform.pivot = new Vector2(0f, 0.5f);
		// Padding and spacing move to the vertical arrangement: 5 on the left and 6 between rows,
		// against 5 on the right and 6 between columns in portrait.
		_fluidTypeLayout.padding = new RectOffset(5, 0, 0, 0);
		_fluidTypeLayout.spacing = new Vector2(0, 6);
		_fluidTypeLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
	}

	private void SetPortraitLayout()
	{
		_canvasScaler.referenceResolution = new Vector2(600f, 800f);
		_fluidPanelTransform.offsetMin = new Vector2(0f, 75f);
		_fluidPanelTransform.offsetMax = new Vector2(0f, -75f);

		_fluidColorScrollRect.horizontal = true;
		_fluidColorScrollRect.vertical = false;
		_fluidColorScrollTransform.anchoredPosition = new Vector2(0f, _fluidColorScrollTransform.anchoredPosition.y);
		_fluidColorScrollTransform.anchorMin = new Vector2(0f, 1f);
		_fluidColorScrollTransform.sizeDelta = new Vector2(-6f, 70f);
		_fluidColorGridTransform.anchoredPosition = new Vector2(0f, 0f);
		_fluidColorGridTransform.sizeDelta = new Vector2(_fluidColorGridLength, 70f);
		_fluidColorGridLayout.padding = new RectOffset(0, 5, 0, 0);
		_fluidColorGridLayout.spacing = new Vector2(6, 0f);
		_fluidColorGridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
		
		_fluidTypeTransform.sizeDelta = new Vector2(0f, 70f);
		_fluidTypeTransform.anchorMin = new Vector2(0f, 0f);
		_fluidTypeTransform.anchorMax = new Vector2(1f, 0f);
		_fluidTypeTransform.pivot = new Vector2(0.5f, 0f);
		_fluidTypeLayout.padding = new RectOffset(0, 5, 0, 0);
		_fluidTypeLayout.spacing = new Vector2(6, 0);
		_fluidTypeLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
	}
}
