/*
 * Moves a decorative UI star in a straight line from one side of its parent to the opposite side,
 * spinning as it goes, then picks a new random path and pause. A crossing ends when its distance
 * from the start reaches the path length. MoveOut stops further restarts and fades the star out,
 * while ResetMovement starts a fresh path at full opacity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CreditsStar : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private float rotationSpeed;

    private Vector2 startReference;
    private Vector2 startPosition;
    private Vector2 endPosition;
    private Vector2 direction;
    private float sqrMagnitude;
    private bool rotateClockwise;
    private RectTransform rect;
    private float delay;
    private float elapsedTime;
    private bool repeat;
    private Image img;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        // The position set in the editor fixes the path extents: x is mirrored between the two
        // sides, and y ranges between this value and its negation.
        startReference = rect.anchoredPosition;
        RandomMove();
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime > delay)
        {
            rect.anchoredPosition += direction * speed * Time.deltaTime;
            // Squared lengths avoid a square root; e.g. start (400, 50) to end (-400, -120) gives
            // 800² + 170² = 668900.
            if (repeat && (rect.anchoredPosition - startPosition).sqrMagnitude >= sqrMagnitude)
            {
                RandomMove();
            }
            transform.Rotate(Vector3.forward * (rotateClockwise ? 1 : -1), Time.deltaTime * rotationSpeed);
        }
    }

    private void RandomMove()
    {
        bool isLeft = Random.value < 0.5f;
        startPosition = new Vector2(startReference.x * (isLeft ? 1 : -1), Random.Range(startReference.y, -startReference.y));
        endPosition = new Vector2(startReference.x * (isLeft ? -1 : 1), Random.Range(startReference.y, -startReference.y));

        rect.anchoredPosition = startPosition;

        // Each new path waits 2 to 5 seconds, because Update only moves the star once elapsedTime
        // passes this value.
        delay = Random.Range(2f, 5f);
        elapsedTime = 0;
        direction = (endPosition - startPosition).normalized;
        sqrMagnitude = (endPosition - startPosition).sqrMagnitude;
        rotateClockwise = Random.value < 0.5f;
        repeat = true;
        img.SetAlpha(1);
    }

    public void ResetMovement()
    {
        RandomMove();
    }

    public void MoveOut()
    {
        repeat = false;
        img.DOFade(0, 0.25f);
    }
}
