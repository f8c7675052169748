/*
 * Moves a UI element upward at a fixed speed after a random delay, then sends it back to its
 * starting height on a randomly mirrored side and calls the kitten's Random method.
 */
using UnityEngine;

public class CreditsRocket : MonoBehaviour
{
    [SerializeField]
    private float Speed;
    [SerializeField]
    private KittenImage kitten;
    private Vector2 startPosition;
    private RectTransform rect;
    private float delay;
    private float elapsedTime;
    private bool first = true;
    void Awake()
    {
        rect = GetComponent<RectTransform>();
        startPosition = rect.anchoredPosition;
        RandomMove();
    }


    void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime > delay)
        {
            rect.anchoredPosition += new Vector2(0, Speed * Time.deltaTime);
            // A pass ends at the mirrored start height, so a start y of -600 ends at 600.
            if (rect.anchoredPosition.y >= -startPosition.y)
            {
                RandomMove();
            }
        }
    }

    private void RandomMove()
    {
        rect.anchoredPosition = new Vector2(startPosition.x * (Random.value < 0.5f ? 1 : -1),startPosition.y);
        // The first pass waits 9–12 seconds and later passes 7–10; ResetMovement sets the flag
        // again to bring back the longer wait.
        delay = first ? Random.Range(9f, 12f) : Random.Range(7f, 10f);
        first = false;
        elapsedTime = 0;
        kitten.Random();
    }

    public void ResetMovement()
    {
        first = true;
        RandomMove();
    }
}
