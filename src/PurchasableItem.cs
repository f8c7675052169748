using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

#if UNITY_5_3 || UNITY_5_4 || UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

public class PurchasableItem : MonoBehaviour
{
    [SerializeField]
    private Text price;

    [SerializeField]
    private Text description;
    
    [SerializeField]
    private Sprite bigVersion;
    [SerializeField]
    private Sprite infoIcon;

    [SerializeField]
    private string purchaseKey;

    public Sprite InfoIcon
    {
        get
        {
            return infoIcon;
        }
    }

    public Text Price
    {
        get
        {
            return price;
        }
    }

    public string DescriptionKey
    {
        get
        {
            return description.GetComponent<LocalizedText>().localizedKey;
        }
    }

    public string PurchaseKey
    {
        get
        {
            return purchaseKey;
        }
    }


    public void SetPriceFromStore(string currencieAndPrice)
    {
        price.text = currencieAndPrice;
    }

    public void CopyData(PurchasableItem other)
    {
        purchaseKey = other.purchaseKey;

        transform.position = other.transform.position;

        GetComponent<Image>().sprite = other.bigVersion;
        infoIcon = other.InfoIcon;

        price.text = other.price.text;

        description.GetComponent<LocalizedText>().ChangeKey(other.description.GetComponent<LocalizedText>().localizedKey);
    }
}
