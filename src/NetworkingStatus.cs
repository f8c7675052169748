/*
 * Base for status screens that show one localized message, which Set swaps, and an optional
 * button.
 */
using UnityEngine;
using SmartLocalization;
using ScreenLib;
using UnityEngine.Events;
using Gameplay;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class NetworkingStatus : AbstractScreen
{
    [SerializeField]
    protected LocalizedText text;

    [SerializeField]
    protected Button button;

    public override void OnEnter()
    {
        base.OnEnter();
        // The button is hidden and its listeners are cleared on each entry, so EnableButton must
        // be called after OnEnter for its callback to stay.
        button.gameObject.SetActive(false);
        button.onClick.RemoveAllListeners();
    }
    
    public void Set(string messageKey)
    {
        text.ChangeKey(messageKey);
    }

    public override void OnBackPressed()
    {
    }

    public void EnableButton(UnityAction callback)
    {
        button.gameObject.SetActive(true);
        button.onClick.AddListener(callback);
    }
}
