/*
 * Gives an object a random small offset, spin axis, size and pair of spin directions once, then
 * each frame orbits it around its parent's position and spins it about its own random axis.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    Vector3 direction;

    public float maxDistance = 0.03f;
    public float orbitSpeed = 10f;
    public float rotationSpeed = 10f;
    public Axis axis = Axis.Z;

    // Use this for initialization
    void Start ()
    {
        float f = Random.Range(-maxDistance, maxDistance);

        Vector3 pos = transform.localPosition;
        switch(axis)
        {
            // The offset goes on an axis other than the orbit axis and stays within ±maxDistance.
            case Axis.X: { pos.z = f; break; }
            case Axis.Y: { pos.x = f; break; }
            case Axis.Z: { pos.y = f; break; }
        }
        transform.localPosition = pos;

        direction = Random.onUnitSphere;

        float scale = Random.Range(0.2f, 1f);
        transform.localScale *= scale;

        if (Random.value > 0.5f)
        {
            orbitSpeed *= -1f;
        }

        if (Random.value > 0.5f)
        {
            rotationSpeed *= -1f;
        }
    }	

	// Update is called once per frame
	void Update ()
    {
        // Fallback used when axis matches none of the cases below.
        Vector3 orbitAxis = transform.parent.forward;
        switch(axis)
        {
            case Axis.X: { orbitAxis = transform.parent.right; break; }
            case Axis.Y: { orbitAxis = transform.parent.up; break; }
            case Axis.Z: { orbitAxis = transform.parent.forward;  break; }
        }

        // Both speeds are in degrees per second; the orbit uses the parent's axis, so the ring
        // follows the parent's rotation.
        transform.RotateAround(transform.parent.position, orbitAxis, Time.deltaTime * orbitSpeed);
        transform.Rotate(direction, Time.deltaTime * rotationSpeed);
    }
}
