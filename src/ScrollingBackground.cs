/*
 * Scrolls this UI element right at speed units per second and jumps it back one own width once
 * past it; Start places a child copy of the background one width to the left.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingBackground : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private float speed;

    private RectTransform rt;
    private Vector2 loopDelta;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
        // A width of 800 gives (-800, 0), which serves as both the copy's position and the
        // jump-back.
        loopDelta = new Vector2(-rt.rect.width, 0.0f);
    }

    void Start()
    {
        RectTransform backgroundImage = background.GetComponent<RectTransform>();

        RectTransform nextBackgroundImage = Instantiate(backgroundImage);
        nextBackgroundImage.SetParent(transform);
        nextBackgroundImage.anchoredPosition = loopDelta;
        nextBackgroundImage.sizeDelta = backgroundImage.sizeDelta;
        nextBackgroundImage.localScale = Vector3.one;
    }

    void Update()
    {
        Vector2 delta = new Vector2(speed * Time.deltaTime, 0.0f);
        rt.anchoredPosition += delta;
        
        // With a width of 800, x 805 wraps to 5.
        if (rt.anchoredPosition.x > rt.rect.width)
        {
            rt.anchoredPosition += loopDelta;
        }
    }
}
