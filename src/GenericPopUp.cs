/*
 * Reusable popup that shows a localized message with either Yes/No buttons or a single OK button,
 * storing a callback for each. Every button action pops the popup first and then runs its
 * callback, so a callback that pushes another screen does so after this one is gone.
 */
using UnityEngine;
using UnityEngine.UI;
using ScreenLib;
using SmartLocalization.Editor;
using System;

public class GenericPopUp : AbstractScreen
{
    public LocalizedText localizedText;

    [Space]
    [Header("Buttons")]
    public GameObject btnYesGO;
    public GameObject btnNoGO;
    public GameObject btnOkGO;


    private Action _yesCallback;
    private Action _noCallback;
    private Action _okCallback;


    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Back is ignored, so the player must answer with a button.
    /// </summary>
    public override void OnBackPressed()
    {

    }

    public void SetPopUp(Action yesCallback, Action noCallback, string textKey, object[] arg = null)
    {
        _yesCallback = yesCallback;
        // The OK callback is left as it was; only the buttons shown decide which callback can
        // fire.
        _noCallback = noCallback;

        ShowYesNoButtons();
        UpdateText(textKey, arg);
    }


    public void SetPopUp(Action okCallback, string textKey, object[] arg = null )
    {
        _okCallback = okCallback;
        
        ShowOkButton();
        UpdateText(textKey, arg);
    }

    private void ShowYesNoButtons()
    {
        btnYesGO.SetActive(true);
        btnNoGO.SetActive(true);
        btnOkGO.SetActive(false);
    }

    private void ShowOkButton()
    {
        btnYesGO.SetActive(false);
        btnNoGO.SetActive(false);
        btnOkGO.SetActive(true);
    }

    private void UpdateText(string key, object[] arg)
    {
        // Without arguments the key is shown as is; with them, the values are passed to the
        // localized text.
        if (arg == null)
        {
            localizedText.ChangeKey(key);
        }
        else
        {
            localizedText.ChangeKeyAndValues(key, arg);
        }

    }

    public void YesAction()
    {
        ScreenManager.Pop();
        if (_yesCallback != null)
            _yesCallback();
    }

    public void NoAction()
    {
        ScreenManager.Pop();
        if (_noCallback != null)
            _noCallback();
    }
    public void OkAction()
    {
        ScreenManager.Pop();
        if (_okCallback != null)
            _okCallback();
    }


}
