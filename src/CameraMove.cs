/*
 * Moves a camera between an aerial view and a match view that follows the ball. SetAerialCamera
 * disables the HUD pause button and tweens position and rotation over half a second. When the
 * tween ends, it runs the callback and stores the move flag. HandleInput turns two-finger gestures
 * into Pan or Zoom, and each step is kept only if it stays inside PanAndMoveBounds. When the
 * camera is not aerial and move is set, FixedUpdate eases toward the ball and turns to face it
 * once the target leaves MatchBounds.
 */
using UnityEngine;
using UnityEngine.Events;

using DG.Tweening;

public class CameraMove : MonoBehaviour
{
	public Ball ball;
	public Game game;
	public Vector3 MovePosition;
	public Vector3 MoveRotation;
	public Bounds PanAndMoveBounds;
	[TooltipAttribute("DeadZone para el movimiento de la cámara en el eje X (profundidad)")]
	[Space(10)]
	public float xDeadZone = 0.1f;
	[TooltipAttribute("DeadZone para el movimiento de la cámara en el eje Z (horizontal)")]
	public float zDeadZone = 0.1f;

	[Space(10)]
	public Vector3 MatchPosition;
	public Vector3 MatchRotation;
	public Bounds MatchBounds;
	[TooltipAttribute("Velocidad con la que la cámara apunta a la pelota cuando pasa los lìmites de MatchBounds")]
	[Space(10)]
	public float lookAtBallSpeed = 1;
	[TooltipAttribute("Velocidad con la que la cámara vuelve a apuntar hacia 'adelante' cuando la pelota entra a los límites de MatchBounds")]
	public float lookAtCenterSpeed = 2;
	private bool inMatchBounds;

	private bool aerialCamera;
	public bool IsAerial {
		get { return aerialCamera; }
	}

	private bool move;

	private float diag;

    private void Awake()
	{
		// Holds the screen diagonal in pixels as read at Awake, so Zoom scales pinch distance
		// against screen size.
		diag = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
	}

	public void SetAerialCamera(bool aerial, UnityAction callback, bool move = true, float delay = 0)
	{
		if (game.hud != null)
		{
			game.hud.PauseButtonEnable = false;
		}

		aerialCamera = aerial;

		var v = transform.DOMove((aerialCamera ? MovePosition : MatchPosition), 0.5f).SetDelay(delay);
		transform.DORotate((aerialCamera ? MoveRotation : MatchRotation), 0.5f).SetDelay(delay);
		// The callback sits only on the position tween, which shares its duration and delay with
		// the rotation tween. The move flag is set after the tween ends, so FixedUpdate does not
		// fight the tween.
		v.OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}

			this.move = move;
		});
	}

    public void HandleInput()
	{
		if (Input.touches.Length >= 2)
		{
			var touchOneDelta = Input.touches[0].deltaPosition;
			var touchTwoDelta = Input.touches[1].deltaPosition;

			// If the two deltas point less than 90 degrees apart, the fingers move together and
			// the gesture is a pan. Otherwise they move apart or together and the gesture is a
			// pinch.
			if (Vector2.Angle(touchOneDelta, touchTwoDelta) < 90)
			{
				Pan(new Vector3(-touchOneDelta.x, -touchOneDelta.y, 0));
			}
			else
			{
				var d = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				var d2 = Vector2.Distance(Input.touches[0].position + touchOneDelta, Input.touches[1].position + touchTwoDelta);

				// Positive when the fingers spread apart and negative when they pinch in.
				var delta = d2 - d;
				if (Mathf.Abs(delta) > 0.5f)
				{
					Zoom(delta);
				}
			}
		}
	}

	public void Zoom(float delta)
	{
		// Spreading the fingers lowers the camera on Y. For example, a 10-pixel spread on a
		// 1000-pixel diagonal gives -10*1000/1000, so the camera moves down 10 units.
		var v = new Vector3(0, -delta * 1000 / diag, 0);
		if (PanAndMoveBounds.Contains(transform.position + v))
		{
			transform.position += v;
		}
	}

	public void Pan(Vector3 delta)
    {
		var v = Vector3.zero;

		// Vertical drag maps to world X and horizontal drag maps to world Z, at 1000 units per
		// full screen. Each axis is then clamped to half a unit per call.
		var pan = new Vector3(delta.y * 1000 / Screen.height, 0, 0);
		var move = new Vector3(0, 0, -delta.x * 1000 / Screen.width);

		pan.x = Mathf.Clamp(pan.x, -0.5f, 0.5f);
		move.z = Mathf.Clamp(move.z, -0.5f, 0.5f);

		bool doIt = false;
		// Each axis is tested separately against the bounds, so a blocked axis does not stop the
		// other one.
		if (PanAndMoveBounds.Contains(transform.position + pan))
		{
			v+= pan;
			doIt = true;
        }

		if (PanAndMoveBounds.Contains(transform.position + move))
		{
			v += move;
			doIt = true;
		}

        if (doIt)
        {
        	transform.position += v;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(PanAndMoveBounds.center, PanAndMoveBounds.size);
		Gizmos.DrawWireCube(MatchBounds.center, MatchBounds.size);
    }

    void FixedUpdate()
	{
		if (aerialCamera || !move)
		{
			return;
		}

		var pos = ball.transform.position;
		// Tracks the ball at half its X offset from MatchPosition and keeps the current height.
		pos.x = MatchPosition.x + pos.x * 0.5f;
		pos.y = transform.position.y;

		// Using fixedDeltaTime as the lerp factor moves a small fraction of the remaining gap each
		// step.
		pos = Vector3.Lerp(transform.position, pos, Time.fixedDeltaTime);

		// Z is held until the eased target drifts more than zDeadZone from the current Z.
		if (pos.z > transform.position.z - zDeadZone && pos.z < transform.position.z + zDeadZone)
		{
			pos.z = transform.position.z;
		}

		bool ballOutside = false;

		// X is clamped only at the minimum. Z outside MatchBounds is not clamped, but it flags the
		// ball as outside.
		if (pos.x < MatchBounds.min.x)
		{
			pos.x = MatchBounds.min.x;
			ballOutside = true;
		}
		if (pos.z < MatchBounds.min.z || pos.z > MatchBounds.max.z)
		{
			ballOutside = true;
		}

		Quaternion rot;
		float speed;
		if (ballOutside)
		{
			rot = Quaternion.LookRotation(ball.transform.position - transform.position, Vector3.up);
			speed = lookAtBallSpeed;
		}
		else
		{
			rot = Quaternion.Euler(MatchRotation);
			speed = lookAtCenterSpeed;
		}

		transform.position = pos;
		// Rotation eases toward the chosen target, faster when the speed is higher.
		transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.fixedDeltaTime * speed);
	}
}
