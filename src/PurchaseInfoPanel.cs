/*
 * Fills the panel from a PurchasableItem. The item's description key gains a Description suffix
 * and is shown with the price as a value, beside the item's info icon at native size.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class PurchaseInfoPanel : MonoBehaviour 
{
    [SerializeField]
    private Text price;

    [SerializeField]
    private Text info;

    [SerializeField]
    private Image icon;

    public void SetInfo(PurchasableItem item)
    {
        print(item.DescriptionKey);
        string key = item.DescriptionKey;

        // Every ']' is replaced; for example, '[Item]' becomes '[ItemDescription]'.
        key = key.Replace("]", "Description]");
        
        price.text = item.Price.text;
        info.GetComponent<LocalizedText>().ChangeKeyAndValues(key, price.text);
        icon.sprite = item.InfoIcon;
        icon.SetNativeSize();
    }
}
