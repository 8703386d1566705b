/*
 * Runs the pro-version dialog: Start fills the content and button labels from UIStrings by child
 * names, Show and Hide slide it through the animator, and the purchase and free-trial handlers
 * close it or display an error. FindInScene locates the instance by tag.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class ProVersionService : MonoBehaviour
{
	private Animator _animator;
	private Text _errorMessageText;
	/// <summary>
	/// The same "slide" trigger both opens and closes the dialog, so this flag blocks a second
	/// trigger in the same direction, which would slide it the wrong way.
	/// </summary>
	private bool _dialogShown;
	
	void Start()
	{
		var childTextComponents = gameObject.GetComponentsInChildren<Text>().ToList();
		_errorMessageText = childTextComponents.First(text => text.gameObject.name == "ErrorMessage");
		_animator = gameObject.GetComponent<Animator>();

		var contentText = childTextComponents.First(text => text.gameObject.name == "ContentText");
		contentText.text = UIStrings.ProVersionDialog;

		var upgradeButtonLabelText
			= childTextComponents.First(text => text.transform.parent.name == "UpgradeButton");

		upgradeButtonLabelText.text = UIStrings.UpgradeToProButton;

		var freeTrialButtonLabelText
			= childTextComponents.First(text => text.transform.parent.name == "FreeTrialButton");

		freeTrialButtonLabelText.text = UIStrings.FreeTrialButton;
	}

	public void Show()
	{
		// Does nothing on devices flagged as unsupported, leaving _dialogShown unchanged.
		if (!GlobalFlags.DeviceSupportsFlowplay) return;

		ClearErrorMessage();
		if (!_dialogShown)
		{
			_animator.SetTrigger("slide");
		}
		_dialogShown = true;
	}

	public void Hide()
	{
		ClearErrorMessage();
		if (_dialogShown)
		{
			_animator.SetTrigger("slide");
		}
		_dialogShown = false;
	}

	public void OnUpgrade()
	{
		var store = FlowPlayStore.FindInScene();
		store.BuyFlowPlayPro(HandlePurchaseResponse);
	}

	public void OnFreeTrial()
	{
		// The trial starts and the dialog hides only when the share call invokes this callback.
		SocialMediaService.ShareAppLinkOnFacebook(() =>
		{
			FlowPlayStore.StartFreeTrial();
			Hide();
		});
	}

	private void HandlePurchaseResponse(FlowPlayPurchaseResponse response)
	{
		if (response.ResponseKind == PurchaseResponseKind.SUCCESS)
		{
			Hide();
		}
		else if (response.ResponseKind == PurchaseResponseKind.CANCEL)
		{
			// A cancelled purchase just clears any earlier error and leaves the dialog open.
			ClearErrorMessage();
		}
		else if (response.ResponseKind == PurchaseResponseKind.ERROR)
		{
			_errorMessageText.text = response.ResponseMessage;
		}
		else
		{
			Debug.LogError("Unknown purchase response kind: " + response.ResponseKind);
		}
	}

	private void ClearErrorMessage()
	{
		_errorMessageText.text = string.Empty;
	}

	public static ProVersionService FindInScene()
	{
		var gameObject = GameObject.FindGameObjectWithTag("ProVersionService");
		return gameObject.GetComponent<ProVersionService>();
	}
}
