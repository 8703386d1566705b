/*
 * Flips the scene fluid's Pause flag on each call and shows the pause sprite while running and the
 * play sprite while paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePlayFluid : MonoBehaviour
{
	public Image ImageBehavior;
	public Sprite PauseIcon;
	public Sprite PlayIcon;

	public void TogglePausePlay()
	{
		var fluid = FluidBehavior.FindInScene();
		fluid.Pause = !fluid.Pause;
		UpdateIcon();
	}

	private void UpdateIcon()
	{
		var fluid = FluidBehavior.FindInScene();
		if (!fluid.Pause)
		{
			ImageBehavior.sprite = PauseIcon;
		}
		else
		{
			ImageBehavior.sprite = PlayIcon;
		}
	}

}
