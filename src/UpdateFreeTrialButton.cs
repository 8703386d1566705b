/*
 * Once the free trial has expired, disables the attached button and replaces its label; the
 * interactable check makes this happen only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateFreeTrialButton : MonoBehaviour
{
	private Button _button;

	private Text _text;

	private void Start()
	{
		this._button = base.GetComponent<Button>();
		this._text = base.GetComponentInChildren<Text>();
	}

	private void Update()
	{
		if (TrialVersionService.TrialExpired && this._button.interactable)
		{
			this._button.interactable = false;
			this._text.text = "FREE Trial Expired";
		}
	}
}
