/*
 * Flies a UI element along straight paths between mirrored copies of its placed anchored position.
 * Each path picks random signs for the start corner, waits 2 to 5 seconds, then moves at speed
 * until it has covered the start-to-end distance, and then picks a new path. MoveOut multiplies
 * speed by 20 and stops the repeating, and ResetMovement starts a fresh path at the inspector
 * speed.
 */
using UnityEngine;

public class RocketGeneral : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private bool horizontal;

    private Vector2 startReference;
    private Vector2 startPosition;
    private Vector2 endPosition;
    private Vector2 direction;
    private float sqrMagnitude;
    private float startSpeed;
    private RectTransform rect;

    private float delay;
    private float elapsedTime;

    private bool repeat;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        startReference = rect.anchoredPosition;
        startSpeed = speed;
        RandomMove();
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;

        if(elapsedTime > delay)
        {
            rect.anchoredPosition += direction * speed * Time.deltaTime;
            if(repeat && Vector2.SqrMagnitude(rect.anchoredPosition - startPosition) > sqrMagnitude)
            {
                RandomMove();
            }
        }
    }

    private void RandomMove()
    {
        bool keepX = Random.value < 0.5;
        bool keepY = Random.value < 0.5;
        
        if(horizontal)
            rect.rotation = Quaternion.Euler(0,0, 90 * ((keepX)? -1 : 1));
        else
            rect.rotation = Quaternion.Euler(0,0, (keepY)? 0 : 180);

        // Example: reference (400, 300), horizontal, keepX true and keepY false give start (400,
        // -300) and end (-400, -300), which means direction (-1, 0) and sqrMagnitude 640000.
        startPosition = new Vector2(startReference.x * ((keepX)? 1 : -1), startReference.y * ((keepY)? 1 : -1));
        endPosition = new Vector2(startPosition.x * ((horizontal)? -1 : 1), 
        startPosition.y * ((!horizontal)? -1 : 1));

        delay = Random.Range(2f, 5f);

        elapsedTime = 0;
        rect.anchoredPosition = startPosition;

        direction = (endPosition - startPosition).normalized;
        sqrMagnitude = (endPosition - startPosition).sqrMagnitude;
        speed = startSpeed;
        repeat = true;
    }
    
    public void ResetMovement()
    {
        RandomMove();
    }

    public void MoveOut()
    {
        // RandomMove resets speed to startSpeed, which undoes this boost.
        speed *= 20;
        repeat = false;
    }
}
