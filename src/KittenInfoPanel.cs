/*
 * Fills the kitten details panel from a skin and a power. It builds SmartLocalization keys from
 * their names and shows the skin's thumbnail.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class KittenInfoPanel : MonoBehaviour
{
    [SerializeField]
    private LocalizedText kittenName;
    [SerializeField]
    private LocalizedText power;
	[SerializeField]
	private LocalizedText planet;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Image thumbnail;

    public void Setup(SkinInfo skin, PowerInfo power)
    {
        // Spaces are stripped before keys are built: "Blue Cat" yields "[BlueCat]",
        // "[BlueCatPlanet]" and "[BlueCatDescription]". Power names follow the same pattern.
        string skinName = skin.Name.Replace(" ",string.Empty);
        kittenName.ChangeKey("[" + skinName + "]");
        string powerName = power.Name.Replace(" ",string.Empty);

        string powerValue = SmartLocalization.LanguageManager.Instance.GetTextValue("[" + powerName + "]");
        string planetValue = SmartLocalization.LanguageManager.Instance.GetTextValue("[" + skinName + "Planet]");

        // The resolved power and planet texts are passed as format values into their localized
        // templates.
        this.power.ChangeValues(new object[] { powerValue });
        this.planet.ChangeValues(new object[] { planetValue });


        string skinDescription = SmartLocalization.LanguageManager.Instance.GetTextValue("[" + skinName + "Description]");
        string powerDescription = SmartLocalization.LanguageManager.Instance.GetTextValue("[" + powerName + "Description]");

        description.text = skinDescription + "\n" + powerDescription;

        thumbnail.sprite = skin.Thumbnail;
    }
}
