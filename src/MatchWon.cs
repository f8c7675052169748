/*
 * Shows the win result. The message pops in from zero scale, two light layers fade in and spin in
 * opposite directions, and stars burst outward. Setup swaps the message's localization key before
 * display. EndTransition shrinks the message, fades the lights and then pops the screen, as a back
 * press also does; OnExit puts the stars back.
 */
using DG.Tweening;
using ScreenLib;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class MatchWon : AbstractScreen
{
    #region Serialized properties //---------------------------------------//
    [SerializeField]
    private RectTransform message;

    [SerializeField]
    private CanvasGroup lights;

    [SerializeField]
    private Transform stars;
    #endregion

    #region Cached properties //-------------------------------------------//
    float startScale;

    Transform lights1;
    Transform lights2;
    #endregion

    #region Public methods //----------------------------------------------//
    public void Setup(string messageKey)
    {
        LocalizedText msg = message.GetComponentInChildren<LocalizedText>();
        msg.ChangeKey(messageKey);
    }
    #endregion

    #region Monobehaviour callbacks //-------------------------------------//
    protected override void Awake()
    {
        base.Awake();
        startScale = message.localScale.x;
        lights1 = lights.transform.GetChild(0);
        lights2 = lights.transform.GetChild(1);
    }

    private void Update()
    {
        // The two light children turn 40 degrees per second in opposite directions, independent of
        // framerate through Time.deltaTime.
        lights1.Rotate(0, 0, - (Time.deltaTime * 40));
        lights2.Rotate(0, 0, Time.deltaTime * 40);
    }
    #endregion

    #region Public methods //----------------------------------------------//
    public override void OnEnter()
    {
        lights.alpha = 0.0f;

        float endScale = startScale;

        message.localScale = Vector3.zero;

        float time = 0.5f;
        message.DOScale(endScale, time).SetEase(Ease.OutElastic);
        lights.DOFade(1.0f, 0.25f).SetDelay(time);

        foreach(Transform star in stars)
        {
            RectTransform rt = star.GetComponent<RectTransform>();

            Vector2 direction = Vector3.zero;

            // A zero vector gives no direction when normalized, so it is redrawn. The star then
            // flies 2000 units outward from the centre over 1.5 s, after a delay of 0.2 to 1 s.
            while(direction.magnitude == 0)
            {
                direction = UnityEngine.Random.insideUnitCircle;
            }

            direction.Normalize();

            direction *= 2000.0f;

            
            // Scale is multiplied rather than set, which is why OnExit resets it to one; without
            // that reset, star sizes would compound across visits.
            rt.localScale *= Random.Range(0.5f, 1.5f);
            rt.DOAnchorPos(direction, 1.5f).SetDelay(Random.Range(0.2f, 1));
        }


    }

    public override void OnExit()
    {
        foreach (Transform star in stars)
        {
            RectTransform rt = star.GetComponent<RectTransform>();
            // A star still flying would overwrite the reset below.
            rt.DOKill();
            rt.anchoredPosition = Vector3.zero;
            rt.localScale = Vector3.one;
        }
    }

    public void EndTransition()
    {
        lights.alpha = 1.0f;

        float endScale = 0;

        // The message restarts from full scale before shrinking to zero in 0.2 s.
        message.localScale = new Vector3(startScale, startScale, startScale);

        float time = 0.2f;
        message.DOScale(endScale, time);
        lights.DOFade(0.0f, 0.25f).OnComplete(() => 
            {
                ShowDebriefing();
            });
    }

    private void ShowDebriefing()
    {
        // A second back press runs its own fade; only the first pops, while this screen is on top.
        if (ScreenManager.CurrentActive() == this)
        {
            ScreenManager.Pop();
        }
    }

    public override void OnBackPressed()
    {
        EndTransition();
    }
    #endregion
}
