/*
 * Flies the object in straight passes across a horizontal circle around the world origin while
 * spinning it on a random axis. Because Start sets end to the current position, the first Update
 * already calls RandomMove to begin a pass.
 */
using UnityEngine;

public class RandomPass : MonoBehaviour {

	[SerializeField] float rotationSpeed = 10f;
	[SerializeField] float moveSpeed = 1f;
	[SerializeField] Texture[] textures;

	Vector3 rotateDirection;
	Vector3 start;
	Vector3 end;
	Vector3 moveDirection;
	Vector3 startReference;
	MeshRenderer rend;

	void Awake () {
		rend = GetComponentInChildren<MeshRenderer>();
	}

	void Start () {
		startReference = new Vector3(0, transform.position.y, 65f);
		rotateDirection = Random.onUnitSphere;
		end = transform.position;
	}

	void Update () {
		if (Vector3.Distance(transform.position, end) > 0.2f) {
			transform.position += moveDirection * moveSpeed * Time.deltaTime;
		} else {
			RandomMove();
		}
		transform.Rotate(rotateDirection, Time.deltaTime * rotationSpeed);
	}

	void RandomMove () {
		transform.position = startReference;
		transform.RotateAround(Vector3.zero, Vector3.up, Random.Range(0, 360f));
		end = transform.position;
		// A further 90 to 270 degrees puts start at least a quarter turn from end, so each pass
		// crosses the circle.
		transform.RotateAround(Vector3.zero, Vector3.up, Random.Range(90f, 270f));
		start = transform.position;
		moveDirection = (end - start).normalized;
		transform.localScale = Vector3.one * Random.Range(0.5f, 1.5f);
		if (textures.Length > 0) {
			rend.material.mainTexture = textures[Random.Range(0, textures.Length)];
		}
	}
}
