/*
 * Spawns a row of rock prefabs as children, spaced evenly along one axis from -maxDistance to
 * +maxDistance, and gives each rock the same axis for its own orbit.
 */
using UnityEngine;

public class RandomRocks : MonoBehaviour
{
    public GameObject rockPrefab;
    public Axis axis;
    public int maxRockCount = 9;
    public float maxDistance = 8f;

    // Use this for initialization
    void Start ()
    {
        Vector3 currentPos = Vector3.zero;
        switch(axis)
        {
            case Axis.X: { currentPos.x = -maxDistance; break; }
            case Axis.Y: { currentPos.y = -maxDistance; break; }
            case Axis.Z: { currentPos.z = -maxDistance; break; }
        }

        // Integer Random.Range excludes the maximum, so the default 9 gives 7 or 8 rocks; with 8
        // the spacing is 16 / 7 ≈ 2.29 and the last rock lands at +8.
        int n = Random.Range(Mathf.Max(0, maxRockCount - 2), maxRockCount);
        float distance = maxDistance * 2 / (n - 1);
        for (int i = 0; i < n; ++i)
        {
            GameObject rock = Instantiate(rockPrefab);
            RandomRotation rand = rock.GetComponent<RandomRotation>();
            rand.axis = axis;
            // Set before RandomRotation.Start runs on the new rock, which then multiplies it by
            // 0.2 to 1, for a final scale of 5 to 25.
            rock.transform.localScale = Vector3.one * 25f;
            rock.transform.SetParent(transform);
            rock.transform.localPosition = currentPos;

            switch (axis)
            {
                case Axis.X: { currentPos.x += distance; break; }
                case Axis.Y: { currentPos.y += distance; break; }
                case Axis.Z: { currentPos.z += distance; break; }
            }
        }
    }	
}
