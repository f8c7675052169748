/*
 * A selectable kitten thumbnail. The Info setter draws the sprite, the unlock-mode badge, the gem
 * cost and a grey look when locked, and the pointer handlers turn a press and release into
 * onThumbnailClicked. Because it handles drags itself, it forwards them to any parent ScrollRect
 * and reports horizontal swipes to MatchSettings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SmartLocalization.Editor;

/// <summary>
/// Serializable so the event can be wired in the Inspector, with the clicked thumbnail as its
/// argument.
/// </summary>
[Serializable]
public class ThumbnailClicked : UnityEvent<KittenThumbnail> { };

public class KittenThumbnail : MonoBehaviour,IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private string skinName;
    [SerializeField]
    private GameObject lockImage;
    [SerializeField]
    private GameObject gemsImage;
    [SerializeField]
    private GameObject candadoImage;
    [SerializeField]
    private Text gemCost;
    [SerializeField]
    private Image kitten;
    [SerializeField]
    private ThumbnailClicked onThumbnailClicked;
    [SerializeField]
    private Material uiGrayscaleMaterial;
    [SerializeField]
    private PowerType power;
    [SerializeField]
    private MatchSettings settings;

    private UserProfile profile;
    private ScrollRect scrollRect;
    private CanvasGroup canvasGroup;
    private Image backgroundImage;
    private bool selectable = false;
    private SkinInfo info;
    private Vector2 dragStartPosition;

    public string SkinName
    {
        get { return skinName; }
    }

    public PowerType Power
    {
        get{ return power; }
        set{ power = value; }
    }

    public SkinInfo Info
    {
        get { return info; }
        set
        {
            // Relies on profile and backgroundImage set in Awake, so assigning it before Awake
            // throws.
            info = value;
            var isSkinLocked = !profile.IsSkinUnlocked(info);
            skinName = info.Name;
            kitten.sprite = info.Thumbnail;
            gemsImage.SetActive(info.UnlockMode == UnlockMode.Gems);
            candadoImage.SetActive(info.UnlockMode == UnlockMode.Facebook);
            lockImage.SetActive(isSkinLocked);
            gemCost.text = info.UnlockMode == UnlockMode.Facebook?string.Empty:info.GemsNeeded.ToString();
            kitten.material = isSkinLocked ? uiGrayscaleMaterial : null;
            // Inside a scroll list the background keeps its colour and Start dims the whole
            // thumbnail to 0.6 alpha instead. Outside a scroll list, a locked skin also greys the
            // background.
            backgroundImage.material =  scrollRect == null && isSkinLocked ?
                    uiGrayscaleMaterial : null;
        }
    }

    void Awake()
    { 
        profile = UserProfile.Instance;
        scrollRect = GetComponentInParent<ScrollRect>();
        canvasGroup = GetComponent<CanvasGroup>();
        backgroundImage = GetComponent<Image>();
    }

    void Start()
    {
        // Thumbnails with no serialized name wait for Info to be assigned from outside.
        if (skinName != string.Empty)
        {
            Info = profile.GetSkinInfo(skinName);
            var isSkinLocked = !profile.IsSkinUnlocked(Info);
            canvasGroup.alpha = scrollRect != null
                && isSkinLocked ? 0.6f : 1;
        }
    }

    /// <summary>
    /// Obtiene el sprite que muestra la miniatura.
    /// </summary>
    /// <returns>Un Sprite.</returns>
    public Sprite GetSprite()
    {
        return kitten.sprite;
    }

    /// <summary>
    /// Obtiene si el skin está bloqueado 
    /// </summary>
    /// <returns>True:Está bloqueado. False: está desbloqueado</returns>
    public bool IsLocked()
    {
        return !profile.IsSkinUnlocked(Info);
    }

    public int GetMatchesNeeded()
    {
        return info.MatchesNeeded;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press arms the click and OnBeginDrag disarms it, so releasing after a drag does not
        // select.
        selectable = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (selectable)
        {
            onThumbnailClicked.Invoke(this);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        selectable = false;
        dragStartPosition = eventData.position;
        if (scrollRect != null)
        {
            // Because this object takes the drag, each phase is passed on to keep the list
            // scrolling. The begin phase is passed whatever the direction.
            scrollRect.SendMessage("OnBeginDrag", eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
        {
            // we only care about vertical dragging
            if (Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x))
            {
                // Compares per-frame deltas: (2, 5) is forwarded, (5, 2) is not, and equal sizes
                // are dropped.
                scrollRect.SendMessage("OnDrag", eventData);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
        {
            scrollRect.SendMessage("OnEndDrag", eventData);
        }
        if (settings != null)
        {
            // Uses the total movement since the drag began. A start at (100, 200) and an end at
            // (40, 210) give (-60, 10), so OnSwipe receives true.
            var drag = eventData.position - dragStartPosition;
            // we only care about horizontal swipes
            if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
            {
                settings.OnSwipe(drag.x < 0);
            }
        }
    }
}
