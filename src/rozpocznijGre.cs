/*
 * Main menu logic. Start shows the win count stored under "won", creating it as 0 the first time.
 * Amazon billing callbacks are attached only when no "access" flag is saved yet. The buttons load
 * the story, multiplayer or a selected single-player level. The story button either loads the
 * scene or first starts a purchase of SKUdoKupienia.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class rozpocznijGre : MonoBehaviour {
    List<SA_AmazonReceipt> dostepneRzeczy;
    List<string> kupioneRzeczy;
    [Header("[-- CZY WLACZYC INAPP_AMAZON --]")]
    public bool wlaczInAppAmazon = true;
    public string SKUdoKupienia;

    public Text tb;
    void Start()
    {
        if (PlayerPrefs.HasKey("won")) {
            tb.text = "TOTAL BATTELES WON: " + PlayerPrefs.GetInt("won").ToString();
        }
        else {
            PlayerPrefs.SetInt("won", 0);
            tb.text = "TOTAL BATTELES WON: 0";

        }

        kupioneRzeczy = AMN_PlayerData.GetAvailableSKUs();
        // When "access" is already saved, Start returns here, so neither billing callback is
        // attached in this run.
        if (PlayerPrefs.HasKey("access"))
            return;

        AMN_Singleton<SA_AmazonBillingManager>.instance.Initialize();
        AMN_Singleton<SA_AmazonBillingManager>.instance.OnPurchaseProductReceived += OnPurchaseProductReceived;
        AMN_Singleton<SA_AmazonBillingManager>.instance.OnGetPurchaseProductsUpdatesReceived += OnGetPurchaseProductsUpdatesReceived;
    }

    void OnPurchaseProductReceived(AMN_PurchaseResponse result)
    {
        if (result.isSuccess)
        {
            // A successful purchase saves the "access" flag and records the SKU locally. It then
            // rechecks ownership through sprawdzCzyKupiono.
            PlayerPrefs.SetString("access", "access");
            PlayerPrefs.Save();

            AMN_PlayerData.AddNewSKU(SKUdoKupienia);
            sprawdzCzyKupiono();
        }
        else if (result.isFailure)
        {
            // A failed purchase requests the product updates, whose handler loads the scene if a
            // receipt for the SKU exists.
            AMN_Singleton<SA_AmazonBillingManager>.instance.GetProductUpdates();
        }
    }

    void OnGetPurchaseProductsUpdatesReceived(AMN_GetPurchaseProductsUpdateResponse result)
    {
        dostepneRzeczy = AMN_Singleton<SA_AmazonBillingManager>.instance.listReceipts;

        foreach (SA_AmazonReceipt rz in dostepneRzeczy)
        {
            // Any receipt whose SKU matches SKUdoKupienia loads the scene.
            if (rz.Sku == SKUdoKupienia)
                SceneManager.LoadScene("Prison Scene");
        }
    }

    public void sprawdzCzyKupiono() {
        if (wlaczInAppAmazon) {
            if (kupioneRzeczy.Contains(SKUdoKupienia))
                SceneManager.LoadScene("Prison Scene");
            else
                AMN_Singleton<SA_AmazonBillingManager>.instance.Purchase(SKUdoKupienia);
        }
        else
            SceneManager.LoadScene("Prison Scene");
    }

    public void rozpocznijMultiplayer() {
        SceneManager.LoadScene("Multiplayer");
    }

    public void singlePlayer() {
        // The index of the first child whose Toggle is on is saved as "cLvl". If none is on, the
        // old value stays. Every child is expected to have a Toggle.
        for (int i = 0; i < selectMission.getInstance.transform.childCount; i++) {
            if (selectMission.getInstance.transform.GetChild(i).GetComponent<Toggle>().isOn) {
                PlayerPrefs.SetInt("cLvl", i);
                break;
            }
        }

        SceneManager.LoadScene("Lvl1");
    }
}
