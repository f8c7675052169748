using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using ScreenLib;

/// <summary>
/// Tienda de paquetes de gemas: pone a cada artículo el precio de la tienda, muestra el detalle del
/// artículo pulsado y lo compra, con un aviso del resultado.
/// </summary>
public class Shop : AbstractScreen
{
    [SerializeField]
    private PurchasableItem[] items;

    [SerializeField]
    private PurchaseInfoPanel infoPanel;

    private PurchasableItem selectedItem;

    public override void OnEnter()
    {
        infoPanel.gameObject.SetActive(false);
        IAPHandler.Instance.InitializePurchasing(OnPurchasingInitialized);
    }

    private void OnPurchasingInitialized(bool success)
    {
        if (!success)
        {
            DebugUtils.Log("Shop: la tienda no se pudo iniciar");
            return;
        }

        // Cada artículo toma el precio del producto con su misma clave.
        Product[] products = IAPHandler.GetStoreProducts();
        foreach (PurchasableItem item in items)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == item.PurchaseKey)
                {
                    item.SetPriceFromStore(product.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture) + " " + product.metadata.isoCurrencyCode);
                }
            }
        }
    }

    /// <summary>
    /// Al pulsar un artículo se abre su panel de detalle.
    /// </summary>
    public void OnItemClicked(PurchasableItem item)
    {
        selectedItem = item;
        infoPanel.gameObject.SetActive(true);
        infoPanel.SetInfo(item);
    }

    public void OnBuyClicked()
    {
        IAPHandler.Instance.BuyProduct(selectedItem.PurchaseKey, OnPurchaseSuccess, OnPurchaseFailed);
    }

    private void OnPurchaseSuccess()
    {
        infoPanel.gameObject.SetActive(false);
        GenericPopUp popUp = ScreenManager.Push<GenericPopUp>();
        popUp.SetPopUp(null, "[PurchaseSuccess]");
    }

    private void OnPurchaseFailed(string error)
    {
        DebugUtils.Log("Shop: compra fallida: " + error);
        GenericPopUp popUp = ScreenManager.Push<GenericPopUp>();
        popUp.SetPopUp(null, "[PurchaseFailed]");
    }

    public void OnCloseInfoClicked()
    {
        infoPanel.gameObject.SetActive(false);
    }

    public void OnHomeClicked()
    {
        SceneLoader.Load("MainMenu");
    }

    /// <summary>
    /// Atrás cierra primero el detalle abierto; si no hay, vuelve al menú principal.
    /// </summary>
    public override void OnBackPressed()
    {
        if (infoPanel.gameObject.activeSelf)
        {
            OnCloseInfoClicked();
            return;
        }
        OnHomeClicked();
    }
}
