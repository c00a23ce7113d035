/*
 * Registers the game's in-app products with Unity IAP and routes purchase requests through the
 * store controller. Start lists each consumable pack and non-consumable unlock under the same ID
 * for Google Play, then starts initialization. OnInitialized saves the controller that
 * PurchaseProduct and purchase use, so purchases need initialization to have finished first. The
 * store callbacks set SucessfullPurchase, which other code can read through the static Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;




public class Purchaser : MonoBehaviour, IStoreListener
{
    private const string Identifier = "in.raldatix.soledefense";

    public static Purchaser Instance;
    #region IAP Processing

    /// <summary>
    /// These packs can be bought again and again, so PurchaseProduct sends them straight to the
    /// store without a receipt check.
    /// </summary>
    private List<string> ConsumableProducts = new List<string>() {
        "starterpack_coins",
        "starterpack_cash",
        "mediumpack_coins",
        "mediumpack_cash",
        "premiumpack_coins",
        "premiumpack_cash",
        "exclusivepack_coins",
        "exclusivepack_cash",
    };

    /// <summary>
    /// These are owned once; PurchaseProduct checks membership in this list to decide whether an
    /// existing receipt should unlock content instead of starting a new purchase.
    /// </summary>
    private List<string> NonConsumableProducts = new List<string>()
    {
        "level_hell",
        "level_ruinedcity",
        "remove_ads",
    };

    [HideInInspector]
    public bool SucessfullPurchase = false;

    IStoreController Controller;

    void Awake()
    {
        // The most recently awakened Purchaser becomes Instance, and DontDestroyOnLoad keeps it
        // alive across scene loads.
        Instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string s in ConsumableProducts)
        {
            builder.AddProduct(s, ProductType.Consumable, new IDs()
            {
            { s, GooglePlay.Name },//android
                });
        }

        foreach (string s in NonConsumableProducts)
        {
            builder.AddProduct(s, ProductType.NonConsumable, new IDs()
            {
            { s, GooglePlay.Name },//android
                });
        }


        UnityPurchasing.Initialize(this, builder);
    }

    void Update()
    {
        GameObject G = FindObjectOfType(typeof(Purchaser)) as GameObject;
        if (G != gameObject)
        {
            DestroyImmediate(G);
        }
        else if (G == null)
        {
            GameObject Instance = new GameObject("Purchaser");
            Instance.AddComponent<Purchaser>();
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider provider)
    {
        this.Controller = controller;

        Debug.Log("Purchase Initialized");
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {

    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        // Every purchase reported here sets the flag and returns Complete, which tells Unity IAP
        // the transaction is finished; no product-specific reward is granted in this method.
        SucessfullPurchase = true;
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        SucessfullPurchase = false;
        // A failure clears the flag and shows the store's failure reason in a message box with a
        // single Okay button.
        MessageBox.Instance.Display("Purchase Failed , Reason :" + reason.ToString(), "Okay");
    }



    public void PurchaseProduct(string productID)
    {
        if (NonConsumableProducts.Contains(productID))
        {
            var product = Controller.products.WithID(productID);
            // A receipt means the item is already owned, so the matching level name is added to
            // GameData.BoughtLevels; remove_ads adds nothing.
            if (product.hasReceipt)
            {
                switch (productID)
                {
                    case "level_hell":
                        GameData.BoughtLevels.Add("The Hell_C");
                        break;
                    case "level_ruinedcity":
                        GameData.BoughtLevels.Add("Ruined City_C");
                        break;
                    case "remove_ads":
                        break;
                }
            }
            else
            {
                purchase(productID);
            }
        }
        else
        {
            purchase(productID);
        }
    }

    void purchase(string productID)
    {
        var product = Controller.products.WithID(productID);
        // An unknown ID, or a product the store marks unavailable, only logs an error, and no
        // purchase is started.
        if (product != null && product.availableToPurchase)
        {
            Controller.InitiatePurchase(product);
        }
        else
        {
            Debug.LogError("product initialization failed verify your product ID");
        }
    }

    private static Dictionary<string, int> oz;
    #endregion
}
