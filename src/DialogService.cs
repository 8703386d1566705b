/*
 * Drives one animated dialog. Awake finds the child texts, the cancel button and the Animator by
 * name. ShowDialog fills them in and slides the panel in, and HideDialog slides it out and then
 * runs the stored OK callback. The _dialogShown flag keeps the shared "slide" trigger in step with
 * the panel's state, so repeated show or hide calls don't slide it the wrong way.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DialogService : MonoBehaviour
{
    private Button _cancelButton;
    private Text _okText;
    private Text _cancelText;
    private Text _title;
    private Text _content;
    private Animator _dialogAnimator;
    private bool _dialogShown;
    private Action _okAction;

    private void Awake()
    {
        var texts = gameObject.GetComponentsInChildren<Text>().ToList();

        // First throws if no child Text has one of these exact object names, so the dialog's
        // hierarchy must contain all four.
        _okText = texts.First(text => text.gameObject.name == "OkText");
        _cancelText = texts.First(text => text.gameObject.name == "CancelText");
        _title = texts.First(text => text.gameObject.name == "TitleText");
        _content = texts.First(text => text.gameObject.name == "ContentText");

        _cancelButton = gameObject.GetComponentsInChildren<Button>().First(button => button.name == "CancelButton");

        _dialogAnimator = gameObject.GetComponent<Animator>();
    }

    public void ShowDialog(string title, string content, string cancelText, string okText, Action okAction = null)
    {
        _okText.text = okText;
        _cancelText.text = cancelText;
        // A null or empty cancel label hides the cancel button and leaves a one-button dialog.
        _cancelButton.gameObject.SetActive(!String.IsNullOrEmpty(cancelText));
        _title.text = title;
        _content.text = content;

        _okAction = okAction;
        if (!_dialogShown) {
            _dialogAnimator.SetTrigger("slide");
        }
        _dialogShown = true;
    }

    public void HideDialog()
    {
        if (_dialogShown) {
            _dialogAnimator.SetTrigger("slide");
        }
        _dialogShown = false;
        // The callback runs after the slide is triggered, whether or not the dialog was showing.
        if (_okAction != null) {
            _okAction();
        }
    }
    

    public static DialogService FindInScene()
    {
        return GameObject.FindGameObjectWithTag("Dialog").GetComponent<DialogService>();
    }
}
