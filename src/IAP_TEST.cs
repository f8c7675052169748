/*
 * Draws a debug panel with the profile's gem count and buttons that start purchasing, buy each
 * product and restore purchases, logging every callback result. The buttons are checked inside
 * OnGUI, which runs on each GUI event, so a press is handled in the same pass that draws it.
 */
using UnityEngine;

public class IAP_TEST : MonoBehaviour
{
    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 500, 100), "User Gems: " + UserProfile.Instance.GetGemsWon().ToString());

        if (GUI.Button(new Rect(0, 50, 150, 50), "Initialize"))
        {
            // Initialisation starts only if the connection check reports true; on false nothing
            // happens and InitializeResponse is never called.
            ConnectionHandler.Instance.CheckConnection(
                delegate(bool obj)
                {
                    if (obj)
                    {
                        IAPHandler.Instance.InitializePurchasing(InitializeResponse);
                    }
                });
        }

        if (GUI.Button(new Rect(0, 100, 150, 50), "Buy 500 gems"))
        {
            // The handler stores these callbacks and calls them later from its store callbacks, so
            // a newer press replaces the callbacks of an earlier one.
            IAPHandler.Instance.BuyProduct(IAPHandler.tier1, PurchaseSuccess, PurchaseFailed);
        }

        if (GUI.Button(new Rect(0, 150, 150, 50), "Buy 1000 gems"))
        {
            IAPHandler.Instance.BuyProduct(IAPHandler.tier2, PurchaseSuccess, PurchaseFailed);
        }

        if (GUI.Button(new Rect(0, 200, 150, 50), "Buy 1500 gems"))
        {
            IAPHandler.Instance.BuyProduct(IAPHandler.tier3, PurchaseSuccess, PurchaseFailed);
        }

        if (GUI.Button(new Rect(0, 250, 150, 50), "Buy 2000 gems"))
        {
            IAPHandler.Instance.BuyProduct(IAPHandler.tier4, PurchaseSuccess, PurchaseFailed);
        }

        if (GUI.Button(new Rect(0, 300, 150, 50), "Buy no Ads"))
        {
            IAPHandler.Instance.BuyProduct(IAPHandler.fullVersion_NoConsumable, PurchaseSuccess, PurchaseFailed);
        }

        if (GUI.Button(new Rect(0, 350, 150, 50), "RESTORE"))
        {
            // Outside iPhone and OSX players the handler calls RestoreFailed with "pfailed" at
            // once.
            IAPHandler.Instance.RestorePurchases(RestoreSuccess, RestoreFailed);
        }
    }

    void InitializeResponse(bool response)
    {
        DebugUtils.Log("----Initialized: " + response);
    }

    void PurchaseSuccess()
    {
        DebugUtils.Log("----Purchase Success!");
    }

    void PurchaseFailed(string error)
    {
        DebugUtils.Log("----Purchase Failed!: " + error);
    }

    void RestoreSuccess()
    {
        DebugUtils.Log("----Purchase Success!");
    }

    void RestoreFailed(string error)
    {
        DebugUtils.Log("----Restore Failed!: " + error);
    }
}
