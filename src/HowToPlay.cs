/*
 * Tutorial screen that steps a kitten animator and a rules animator through the Rule values.
 * OnEnter fades in the rules and overlay and raises the Next button. When the fade ends, the
 * kitten is enabled, linked to its HowToPlayKitten state behaviour and opened. Each Next click
 * moves to the following rule until MaxRule is passed, which marks the tutorial done and closes
 * the kitten. The kitten state's exit then calls OnKittenAnimationEnded, which fades everything
 * out and pops the screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ScreenLib;
using SmartLocalization.Editor;

public class HowToPlay : AbstractScreen
{
    public Image m_LightBackground;
    public Image m_ScreenBackground;

    public Animator m_KittenAnimator;
    public Animator m_RulesAnimator;

    public CanvasGroup m_RulesCanvasGroup;
    public CanvasGroup m_OverlayCanvasGroup;

    /// <summary>
    /// Animator parameter hashes, computed once in Awake so triggers are not looked up by string
    /// each time.
    /// </summary>
    private int m_OpenHash;
    private int m_NextHash;
    private int m_CloseHash;

    private int m_MoveHash;
    private int m_RotateHash;
    private int m_StartHash;
    private int m_UnlockSkinsHash;
    private int m_LockHash;
   
    /// <summary>
    /// Only Next and SetRule change this; OnEnter leaves it as it was.
    /// </summary>
    private Rule m_CurrentRule = Rule.MOVE;
    private Rule m_MaxRule;

    private Vector2 m_NextButtonPosition;

    /// <summary>
    /// Indexed by (int)Rule, so the order must follow the enum from MOVE to LOCK; COUNT has no
    /// entry.
    /// </summary>
    private static string[] RULES_TITLES = new string[]
    {
        "[MoveInstruction]",
        "[RotateInstruction]",
        "[StartInstruction]",
        "[UnlockInstruction]",
        "[GoalInstruction]"
    };

    private LocalizedText m_Title;

    private HowToPlayKitten m_KittenStateBehaviour;

    public Rule MaxRule
    {
        get { return m_MaxRule; }
        set { m_MaxRule = value; }
    }

    protected void Awake()
    {
        base.Awake();

        m_Title = GetComponentInChildren<LocalizedText>();

        // By default the tutorial stops after START; set MaxRule higher to include the later
        // rules.
        m_MaxRule = Rule.START;

        m_OpenHash = Animator.StringToHash("Open");
        m_NextHash = Animator.StringToHash("Next");
        m_CloseHash = Animator.StringToHash("Close");

        m_MoveHash = Animator.StringToHash("Move");
        m_RotateHash = Animator.StringToHash("Rotate");
        m_StartHash = Animator.StringToHash("Start");
        m_UnlockSkinsHash = Animator.StringToHash("UnlockSkins");
        m_LockHash = Animator.StringToHash("Lock");

        // Rest position of the Next button, which OnEnter uses to slide it up from y 0.
        m_NextButtonPosition = (m_Buttons["NextButton"].transform as RectTransform).anchoredPosition;

        m_KittenAnimator.gameObject.SetActive(false);
    }

    public override void OnEnter()
    {
        RectTransform nextButton = m_Buttons["NextButton"].transform as RectTransform;
        Vector2 finalPos = m_NextButtonPosition;

        nextButton.anchoredPosition = new Vector2(nextButton.anchoredPosition.x, 0.0f);
        m_RulesCanvasGroup.alpha = 0.0f;
        m_RulesCanvasGroup.DOFade(1.0f, 0.5f).OnComplete(OnFadeEnded);
        nextButton.DOAnchorPos(finalPos, 0.3f).SetEase(Ease.OutCirc);

        m_Buttons["NextButton"].interactable = true;

        m_OverlayCanvasGroup.alpha = 0.0f;
        m_OverlayCanvasGroup.DOFade(1.0f, 0.5f);
    }

    private void OnFadeEnded()
    {
        m_KittenAnimator.gameObject.SetActive(true);
        // The kitten's state behaviour gets a link back to this screen so its state exit can call
        // OnKittenAnimationEnded.
        m_KittenStateBehaviour = m_KittenAnimator.GetBehaviour<HowToPlayKitten>();
        m_KittenStateBehaviour.m_HowToPlayScreen = this;
        m_KittenAnimator.SetTrigger(m_OpenHash);
    }

    private void Next()
    {
        // Example: at START with MaxRule START, nextRule is 3, which is above 2, so the tutorial
        // ends instead of advancing.
        int nextRule = (int) m_CurrentRule + 1;

        if (nextRule <= (int) m_MaxRule)
        {
            m_CurrentRule = (Rule) (nextRule);
            SetRule(m_CurrentRule);
        }
        else
        {
            UserProfile.Instance.TutorialDone = true;

            // The in-game tutorial flag is set only when the run ends on LOCK.
            if (m_CurrentRule == Rule.LOCK)
            {
                UserProfile.Instance.IngameTutorialDone = true;
            }

            EndTransition();
        }
    }

    public void SetRule(Rule rule)
    {
        m_CurrentRule = rule;
        m_KittenAnimator.SetTrigger(m_NextHash);

        // Stays 0 for COUNT, which has no case.
        int trigger = 0;

        switch (rule)
        {
            case Rule.MOVE:
                trigger = m_MoveHash;
                break;
            case Rule.ROTATE:
                trigger = m_RotateHash;
                break;
            case Rule.START:
                trigger = m_StartHash;
                break;
            case Rule.UNLOCK_SKINS:
                trigger = m_UnlockSkinsHash;
                break;
            case Rule.LOCK:
                trigger = m_LockHash;
                break;
        }

        m_Title.ChangeKey(RULES_TITLES[(int) rule]);

        m_RulesAnimator.SetTrigger(trigger);
    }

    private void EndTransition()
    {
        RectTransform nextButton = m_Buttons["NextButton"].transform as RectTransform;
        Vector2 finalPos = new Vector2(nextButton.anchoredPosition.x, 0.0f);

        // Disabled so Next can't fire again while the kitten closes.
        m_Buttons["NextButton"].interactable = false;
        nextButton.DOAnchorPos(finalPos, 0.3f).SetEase(Ease.OutCirc);

        m_KittenAnimator.SetTrigger(m_CloseHash);
    }

    public void OnKittenAnimationEnded()
    {
        // The pop waits for the 0.3 s rules fade to finish.
        m_OverlayCanvasGroup.DOFade(0.0f, 0.3f);
        m_RulesCanvasGroup.DOFade(0.0f, 0.3f).OnComplete(OnEndTransition);
        m_KittenAnimator.gameObject.SetActive(false);
    }

    public void OnNextClicked()
    {
        Next();
    }

    private void OnEndTransition()
    {
        ScreenManager.Pop();
    }

    public override void OnBackPressed()
    {
        EndTransition();
    }

    public enum Rule
    {
        MOVE,
        ROTATE,
        START,
        UNLOCK_SKINS,
        LOCK,
        COUNT
    }
}
