/*
 * Shows a kitten preview on a RawImage. Start points the image at the preview's render texture,
 * and SetSkin loads body and eye textures by skin name and pushes them into that preview.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class KittenImage : MonoBehaviour
{
    [SerializeField]
    private KittenPreview kitten;

    private RawImage image;
    private string currentSkin;

    public string CurrentSkin
    {
        get { return currentSkin; }
        set{
            currentSkin = value;
            UpdateSkin();
        }
    }

    void Awake()
    {
        image = GetComponent<RawImage>();
    }

    void Start()
    {
        image.texture = kitten.Texture;
    }

    public void Random()
    {
        SetSkin(UserProfile.Instance.GetRandomSkinInfo(string.Empty, false, false).Name);
    }

    private void UpdateSkin()
    {
        SetSkin(currentSkin);
    }

    public void SetSkin(string skinName)
    {
        // Skin "Rockies" loads "Skins/CatCute_Rockies" and tries "Skins/Eyes/OpenRockies". If no
        // per-skin eyes exist it falls back to the shared "Skins/Eyes/Open"; closed eyes follow
        // the same pattern.
        var skin = Resources.Load<Texture>("Skins/CatCute_"+skinName);
        var eyeOpen = Resources.Load<Texture>("Skins/Eyes/Open" + skinName);
        if(eyeOpen == null)
        {
            eyeOpen = Resources.Load<Texture>("Skins/Eyes/Open");
        }
        var eyeClosed = Resources.Load<Texture>("Skins/Eyes/Closed" + skinName);
        if(eyeClosed == null)
        {
            eyeClosed = Resources.Load<Texture>("Skins/Eyes/Closed");
        }
        currentSkin = skinName;
        kitten.Skin = skin;
        kitten.OpenEyes = eyeOpen;
        kitten.ClosedEyes = eyeClosed;
        kitten.Blink(skinName != "Rockies");
        // Releases textures from the previous skin once nothing references them.
        Resources.UnloadUnusedAssets();
    }

    void OnEnable()
    {
        kitten.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Unity equality also treats an already destroyed preview as null, which covers teardown
        // order.
        if (kitten != null)
            kitten.gameObject.SetActive(false);
    }

    public void SetMaterial(Material mat)
    {
        image.material = mat;
    }
}
