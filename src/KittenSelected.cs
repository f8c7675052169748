/*
 * Presents the selected kitten on a platform. Setup shows the skin through KittenImage; if the
 * profile has not unlocked it, the image turns grey and a lock message appears, with text and icon
 * chosen by unlock mode. Turn highlights and scales the platform, and clicks on the lock message
 * go to MatchSettings.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using SmartLocalization.Editor;
using DG.Tweening;

public class KittenSelected : MonoBehaviour
{
    [SerializeField]
    private KittenImage image;
    [SerializeField]
    private Image lockInfo;
    [SerializeField]
    private Material uiGrayscaleMaterial;
    [SerializeField]
    private MatchSettings settings;
    [SerializeField]
    private Image platform;
    [SerializeField]
    private Sprite platformOn;
    [SerializeField]
    private GameObject gemIcon;

    private LocalizedText lockText;
    private Sprite platformOff;
    private SkinInfo skinInfo;
    private UserProfile profile;

    private UserProfile Profile
    {
        get
        {
            if (profile == null)
                profile = UserProfile.Instance;
            return profile;
        }
    }

    void Awake()
    {
        lockText = lockInfo.GetComponentInChildren<LocalizedText>();
        // The sprite set in the scene becomes the off state used by Turn.
        platformOff = platform.sprite;
    }

    void Start()
    {
        lockInfo.gameObject.SetActive(false);
    }

    public void Setup(SkinInfo info, bool ignoreLockedState = false)
    {
        var isSkinLocked = ignoreLockedState?false:!Profile.IsSkinUnlocked(info);
        skinInfo = info;
        image.CurrentSkin = info.Name;
        lockInfo.gameObject.SetActive(isSkinLocked);
        image.SetMaterial(isSkinLocked ? uiGrayscaleMaterial : null);
        lockText.ChangeKey(info.UnlockMode == UnlockMode.Facebook ? "[ShareOnFacebook]" : "[Buy]");
        gemIcon.SetActive(info.UnlockMode != UnlockMode.Facebook);
        // The lock message only takes clicks when the skin is locked and needs more than zero
        // matches.
        lockInfo.raycastTarget = isSkinLocked && info.MatchesNeeded > 0;
        // The gem count fills the text only when there is a cost; otherwise the earlier values
        // stay.
        if (info.GemsNeeded > 0)
        {
            lockText.ChangeValues(new object[] { info.GemsNeeded });
        }
    }

    public SkinInfo CurrentSkin
    {
        get { return skinInfo;}
        // Only swaps the displayed skin. The lock overlay, material and text keep whatever Setup
        // last set.
        set
        {
            skinInfo = value;
            image.CurrentSkin = skinInfo.Name;
        }
    }

    public void OnLockMessageClicked()
    {
        // The key chosen in Setup separates the unlock modes, so Facebook skins are not forwarded.
        if (lockText.localizedKey != "[ShareOnFacebook]")
        {
            settings.OnLockClicked(CurrentSkin.Name);
        }
    }

    public void Turn(bool state, bool ignoreAnimation = false)
    {
        platform.sprite = state? platformOn : platformOff;
        // Selected kittens scale to 1.2 and others to 1, over 0.5 seconds unless ignoreAnimation is set.
        var scale = state?1.2f:1f;
        if (!ignoreAnimation)
            this.transform.DOScale(scale, 0.5f);
        else
            this.transform.localScale = Vector3.one * scale;
    }
}
