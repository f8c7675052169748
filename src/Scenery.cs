/*
 * Opens and closes the left goal by toggling the gate animation and its companion object, the left
 * goal's collider, and the color of the goal's renderer materials. Awake must run first, since it
 * caches the collider, the renderer and the starting color that opening restores.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scenery : MonoBehaviour
{
    [SerializeField]
    private GameObject leftGoal;

    private Collider leftGoalCollider;
    private MeshRenderer rend;
    private Color startMaterialColor;
    private string colorID;

    private void Awake()
    {
        Goal[] goals = FindObjectsOfType<Goal>();

        foreach (Goal goal in goals)
        {
            if (goal.Team == TeamSide.Left)
            {
                // The collider comes from whichever Goal reports the left team, not from leftGoal;
                // if several do, the last one found wins.
                leftGoalCollider = goal.GetComponent<Collider>();
            }
        }

        rend = leftGoal.transform.parent.GetComponent<MeshRenderer>();
        // The renderer is looked up on the parent first, then on leftGoal itself.
        if (rend == null) { rend = leftGoal.transform.GetComponent<MeshRenderer>(); }

        if (rend.material.HasProperty("_Color"))
        {
            colorID = "_Color";
        }
        else
        {
            colorID = "_TintColor";
        }

        startMaterialColor = rend.material.GetColor(colorID);
    }

    public void OpenLeftGoal()
    {
        Animator gate = leftGoal.GetComponent<Animator>();
        if (gate != null)
        {
            gate.SetBool("open", true);
            // The parent's first child is shown only while the gate is open.
            gate.transform.parent.GetChild(0).gameObject.SetActive(true);
        }

        leftGoalCollider.enabled = true;

        foreach (Material mat in rend.materials)
        {
            if (mat.HasProperty(colorID))
            {
                mat.SetColor(colorID, startMaterialColor);
            }
        }
    }

    public void CloseLeftGoal()
    {
        Animator gate = leftGoal.GetComponent<Animator>();
        if (gate != null)
        {
            gate.SetBool("open", false);
            gate.transform.parent.GetChild(0).gameObject.SetActive(false);
        }

        leftGoalCollider.enabled = false;

        foreach (Material mat in rend.materials)
        {
            if (mat.HasProperty(colorID))
            {
                // Closing makes the tint fully transparent; opening puts back the color saved in
                // Awake.
                mat.SetColor(colorID, Color.clear);
            }
        }
    }
}
