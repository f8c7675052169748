using System;

using UnityEngine;
using UnityEngine.UI;

using Gameplay;

/// <summary>
/// Scene navigation button class provides an easy way to select a valid scene to move between.
/// </summary>
public class SceneNavigationButton : MonoBehaviour
{
    /// <summary>
    /// Public curve field; this class never reads it.
    /// </summary>
    public AnimationCurve clippp;
    private Button thisButton;
    /// <summary>
    /// The scene to open in the transition.
    /// </summary>
    public string nextScene;
    public GameMode gameMode;
    private System.Action<GameMode, string> clickedDel;
    private Animator anim;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        thisButton = GetComponent<Button>();
        // Buttons start non-interactive and must be enabled through SetThisButtonInteractable.
        thisButton.interactable = false;
    }

    public void SetThisButtonInteractable()
    {
        thisButton.interactable = true;
    }

    public void DesactivateIt()
    {
        anim.SetTrigger("Disabled");
        thisButton.interactable = false;
    }

    public void SubscribeToClickedDel(System.Action<GameMode, string> del)
    {
        // Delegates add up; subscribing the same handler twice runs it twice on each click.
        clickedDel += del;
    }

    public void ButtonClicked()
    {
        // A click before anyone subscribes throws, because the delegate is null.
        clickedDel(gameMode, nextScene);
    }
}
