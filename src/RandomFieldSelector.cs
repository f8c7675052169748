/*
 * Animates a random choice between the two teams' field previews and then continues the match
 * start. The chosen side comes from the parity of fieldToUse.
 */
using System.Collections;
using ScreenLib;
using UnityEngine;
using UnityEngine.UI;

public class RandomFieldSelector : AbstractScreen
{

    private Game game;

    [SerializeField]
    private GameObject selected;

    [SerializeField]
    private Image[] fields;

    [SerializeField]
    private Image[] mouths;

    /// <summary>
    /// Hides the highlight, both previews and both mouths each time the screen is enabled.
    /// </summary>
    void OnEnable() {
        selected.SetActive(false);
        fields[0].gameObject.SetActive(false);
        fields[1].gameObject.SetActive(false);
        mouths[0].gameObject.SetActive(false);
        mouths[1].gameObject.SetActive(false);
    }

    public void RandomizeField(Game g, int fieldToUse, string leftSkinName, string rightSkinName) {
        game = g;

        string leftField = UserProfile.Instance.GetSkinInfo (leftSkinName).Planet;
        string rightField = UserProfile.Instance.GetSkinInfo (rightSkinName).Planet;

        fields[0].sprite = Resources.Load<Sprite>("FIeldPreviews/" + leftField);
        fields[1].sprite = Resources.Load<Sprite>("FIeldPreviews/" + rightField);

        // The 18-step offset gives a long alternating spin. The final side still depends on
        // fieldToUse's parity: 0 gives 18 and the left side, 1 gives 19 and the right side.
        StartCoroutine(Effect(18 + fieldToUse));
    }

    /// <summary>
    /// Highlights fields[0] and fields[1] alternately for elegido+1 steps. The pause grows from 0
    /// to 0.25 s, so the spin slows down. The last step lands on elegido%2, that side's mouth is
    /// shown, and after 0.5 s the matching team skin's planet becomes the field.
    /// </summary>
    IEnumerator Effect(int elegido)
    {
        selected.SetActive(true);
        fields[0].gameObject.SetActive(true);
        fields[1].gameObject.SetActive(true);
        for (int i = 0; i <= elegido; i ++)
        {
            selected.transform.position = fields[i % 2].transform.position;
            yield return new WaitForSeconds(0.25f * (i / (float)elegido));
        }
        mouths[elegido % 2].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        ConfigManager.Instance.Field = (elegido % 2 == 0 ? ConfigManager.Instance.LeftTeamSkin : ConfigManager.Instance.RightTeamSkin).Planet;

        game.ContinueStartMatch();
    }

    public override void OnBackPressed() { }

}
