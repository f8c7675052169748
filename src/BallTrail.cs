/*
 * Clears the ball's two trails and hides the full trail with a transparent tint; ShowFullTrail
 * makes it visible with opaque white.
 */
using UnityEngine;

public class BallTrail : MonoBehaviour
{
	[SerializeField]
	private TrailRenderer shortTrail;
	[SerializeField]
	private TrailRenderer fullTrail;

	private static Color transparent = new Color(0, 0, 0, 0);
	private static Color white = new Color(1, 1, 1, 1);

	public void Reset()
	{
		fullTrail.Clear();
		shortTrail.Clear();
		// Only the full trail is hidden; the short trail stays visible after clearing.
		fullTrail.material.SetColor("_TintColor", transparent);
	}

	public void ShowFullTrail()
	{
		fullTrail.material.SetColor("_TintColor", white);
	}
}
