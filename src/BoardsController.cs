/*
 * Shows and animates scoreboard panels. A single scene instance selects a region of each board's
 * texture for a BoardType by shifting its vertical texture offset. A coroutine then tints the
 * front boards and fades them out, starting from the color that ShowFront stored.
 */
using UnityEngine;
using System.Collections;

public class BoardsController : MonoBehaviour {

	private const float COLOR_STEP_TIME = 0.2f;
	private const float ALPHA_STEP_TIME = 0.25f;

	public enum BoardType
	{
		LEFT_SCORE,
		RIGHT_WINNER,
		LEFT_WINNER,
		RIGHT_SCORE,
		NONE
	}

	public Renderer[] m_LateralBoardRenderers;
	public Renderer[] m_FrontBoardRenderers;

	private static BoardsController m_Instance;
	/// <summary>
	/// Indexed by the BoardType value: LEFT_SCORE (0) maps to 0, RIGHT_SCORE (3) to -0.6 and NONE
	/// (4) to -0.8, so a new enum member without an entry here throws IndexOutOfRangeException.
	/// </summary>
	private float[] m_TextureOffsets = {0, -0.2f, -0.4f, -0.6f, -0.8f};
	private Color m_CurrentColor;
	
	public static BoardsController Instance { get { return m_Instance; } }
	
	public void Awake()
	{
		// A newer instance replaces the old one, and Destroy removes only the old component, not
		// its GameObject.
		if (m_Instance)
		{
			Destroy(m_Instance);
		}

		m_Instance = this;
	}
	
	public static void ShowFront(BoardType board)
	{
		if (Instance == null)
		{
			DebugUtils.LogWarning("BoardsController.Show() --> No BoardsController instance on scenery!");
			return;
		}
		
		if (Instance.m_FrontBoardRenderers.Length == 0)
		{
			DebugUtils.LogError("BoardsController.Show() --> No Front Renderer assigned!");
			return;
		}
		
		Instance.SetBoardsType(Instance.m_FrontBoardRenderers, board);
		Instance.m_CurrentColor = Instance.m_FrontBoardRenderers[0].sharedMaterial.color;
	}

	IEnumerator TintFXRoutine()
	{
		// Red and green restart from 0 while blue and alpha keep the stored color. At 60 fps each
		// ColorStep adds about 0.083 (0.0167 / 0.2), so the ramp takes roughly 12 frames.
		m_CurrentColor.r = 0;
		m_CurrentColor.g = 0;
		while (m_CurrentColor.r < 1)
		{
			m_CurrentColor.r = ColorStep(m_CurrentColor.r);
			m_CurrentColor.g = ColorStep(m_CurrentColor.g);
			TintBoards(m_FrontBoardRenderers, m_CurrentColor);
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(2.5f);
		
		while (m_CurrentColor.a > 0)
		{
			m_CurrentColor.a = ColorStep(m_CurrentColor.a, -1, ALPHA_STEP_TIME);
			TintBoards(m_FrontBoardRenderers, m_CurrentColor);
			yield return new WaitForEndOfFrame();
		}

		// Alpha is restored after the fade, which leaves the boards opaque and showing the
		// RIGHT_WINNER region.
		m_CurrentColor.a = 1;
		TintBoards(m_FrontBoardRenderers, m_CurrentColor);
		
		Instance.SetBoardsType(Instance.m_FrontBoardRenderers, BoardType.RIGHT_WINNER);
	}

	private void SetBoardsType(Renderer[] boards, BoardType type)
	{
		for (int i = 0; i < boards.Length; i++)
		{
			boards[i].material.mainTextureOffset = new Vector2(0, Instance.m_TextureOffsets[(int)type]);
		}
	}
	
	private void TintBoards(Renderer[] boards, Color color)
	{
		for (int i = 0; i < boards.Length; i++)
		{
			boards[i].material.color = color;
		}
	}

	private float ColorStep(float colorValue, int direction = 1, float time = COLOR_STEP_TIME)
	{
		// Clamp01 keeps the value in [0,1], so the loops above stop exactly at 1 or 0 instead of
		// overshooting.
		return Mathf.Clamp01(colorValue + Time.deltaTime * (1 / time) * direction);
	}
	
}
