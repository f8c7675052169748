/*
 * Goal overlay. SetupCelebration shows both kings and gives each animator a random Route, and
 * OnEnter fades the lights in while Update keeps them spinning. EndTransition triggers End on both
 * kings and pops the screen 0.2 s later.
 */
using UnityEngine;
using System.Collections;
using ScreenLib;
using DG.Tweening;
using UnityEngine.UI;

public class GoalCelebration : AbstractScreen
{
    [SerializeField] private Transform[] lights;
    [SerializeField] private GameObject leftKing;
    [SerializeField] private GameObject rightKing;

    private Animator leftKingAnimator;
    private Animator rightKingAnimator;

    /// <summary>
    /// Light spin in degrees per second; Update subtracts it from the z angle, turning the lights
    /// clockwise on screen.
    /// </summary>
    [SerializeField] private float speed = 40.0f;

    protected override void Awake()
    {
        base.Awake();
        leftKingAnimator = leftKing.GetComponentInChildren<Animator>();
        rightKingAnimator = rightKing.GetComponentInChildren<Animator>();
    }

    public void SetupCelebration(TeamSide goalSide)
    {
        leftKing.SetActive(true);
        rightKing.SetActive(true);

        // Integer Random.Range excludes its maximum, so the scoring side's king gets Route 3 or 4
        // and the other gets 1 or 2.
        if (goalSide == TeamSide.Left)
        {
            leftKingAnimator.SetInteger("Route", (UnityEngine.Random.Range(3, 5)));
            rightKingAnimator.SetInteger("Route", (UnityEngine.Random.Range(1, 3)));
        }
        else
        {
            leftKingAnimator.SetInteger("Route", (UnityEngine.Random.Range(1, 3)));
            rightKingAnimator.SetInteger("Route", (UnityEngine.Random.Range(3, 5)));
        }
    }


    public override void OnEnter()
    {
        foreach (Transform lightTransform in lights)
        {
            Image lightImage = lightTransform.GetComponent<Image>();
            lightImage.SetAlpha(0.0f);
            lightImage.DOFade(1.0f, 0.25f);
        }
    }

    private void Update()
    {
        foreach (Transform lightTransform in lights)
        {
            Vector3 euler = lightTransform.rotation.eulerAngles;
            euler.z -= speed * Time.deltaTime;
            lightTransform.rotation = Quaternion.Euler(euler);
        }
    }

    public void EndTransition()
    {
        leftKingAnimator.SetTrigger("End");
        rightKingAnimator.SetTrigger("End");
        // The wait lets the End triggers start before the screen is removed.
        StartCoroutine(PopCoroutine( 0.2f));
    }

    IEnumerator PopCoroutine( float delay)
    {
        yield return new WaitForSeconds(delay);
        ScreenManager.Pop();
    }

    /// <summary>
    /// Back does nothing; only EndTransition closes this screen.
    /// </summary>
    public override void OnBackPressed()
    {
    }
}
