using UnityEngine;

/// <summary>
/// Base of the shop pop-ups: sends purchases and restores to the store SDK and hands every paid or
/// restored id to CheckIapId. It declares no Start or OnDestroy, which the shops declare themselves.
/// </summary>
public class PurchaseController : SoundView
{
    /// <summary>
    /// Starts a store purchase; PluginManager.isIap is true until the store answers. Only a paid
    /// answer reaches CheckIapId.
    /// </summary>
    protected void BuyByIapId(string iapId)
    {
        Debug.Log("BuyByIapId " + iapId);
        PluginManager.Instance.BuyProduct(iapId, onPurchaseResult);
    }

    /// <summary>
    /// Asks the store to restore purchases; CheckIapId runs once per restored id.
    /// </summary>
    protected void Restore()
    {
        Debug.Log("Restore purchases");
        PluginManager.Instance.RestoreProducts(CheckIapId);
    }

    private void onPurchaseResult(string iapId, bool paid)
    {
        if (paid)
        {
            CheckIapId(iapId);
        }
    }

    /// <summary>
    /// Maps a bought or restored id to what it unlocks. The shops override this.
    /// </summary>
    protected virtual void CheckIapId(string iapId)
    {
    }
}
