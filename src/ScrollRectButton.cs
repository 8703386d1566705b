/*
 * Button that pushes a ScrollRect vertically by adding 500 units of velocity per press, so
 * repeated presses stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectButton : MonoBehaviour
{
	private const float Velocity = 500f;

	public Button SourceButton;

	public ScrollRect TargetScrollRect;

	public bool ScrollUp;

	private void Start()
	{
		this.SourceButton.onClick.AddListener(this.Pressed);
	}

	private void Update()
	{
		// The up button stays enabled while the position is above 0, the other while it is below
		// 1.
		this.SourceButton.interactable = ((this.ScrollUp && this.TargetScrollRect.verticalNormalizedPosition > 0f) || (!this.ScrollUp && this.TargetScrollRect.verticalNormalizedPosition < 1f));
	}

	private void Pressed()
	{
		if (!this.SourceButton.interactable)
		{
			return;
		}
		int direction = this.ScrollUp ? 1 : -1;
		this.TargetScrollRect.velocity += new Vector2(0f, Velocity * direction);
	}
}
