/*
 * Sets up Unity IAP with eight consumable Google Play products and credits in-game money when a
 * purchase arrives. InitializePurchasing builds the product list once and registers it. When the
 * object is active, it also starts a coroutine that waits for OnInitialized to store the static
 * controller and then caches localized prices. BuyConsumable turns an index into that list into a
 * purchase request. ProcessPurchase validates the receipt and adds the pack's amount to both
 * MagazineMoney and TotalMoney. It then refreshes the in-game bonus menu when bonusMenu is set,
 * and otherwise the main shop and the special-offer prefs.
 */
using System;
using Security;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the controller from an earlier initialization is shared by every Purchaser
    /// instance.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Position in this list matters, because BuyConsumable, the price cache and ProcessPurchase
    /// all address products by index.
    /// </summary>
    private List <string> magazineItems;

    public GameObject noAdButton, unrealButton;
    public GameBonusMenuController bonusMenu;

    public SubMagazineXMLLoader magazine;
    public MagazineDonateController magazineDonate;
    public BuyButtonController buyButton;

    /// <summary>
    /// Stops repeat calls from appending the IDs a second time; the builder is still rebuilt and
    /// Initialize called again on each call.
    /// </summary>
    private bool isAddItems = false;

    public void InitializePurchasing()
    {
        if(!isAddItems)
        {
            magazineItems = new List<string>();
            
            magazineItems.Add("2k");
            magazineItems.Add("6k");
            magazineItems.Add("14k");
            magazineItems.Add("37k");
            magazineItems.Add("170k");
            magazineItems.Add("4k_s");
            magazineItems.Add("12k_g");
            magazineItems.Add("28k_f");

            isAddItems = true;
        }
        
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        for(int i = 0; i < magazineItems.Count; i++)
        {
            // Each product's store ID is the same string as its own ID, and it is registered for
            // Google Play only.
            builder.AddProduct(magazineItems[i], ProductType.Consumable, new IDs()
            {
                {magazineItems[i], GooglePlay.Name}
            });    
        }
        
        UnityPurchasing.Initialize(this, builder);
        
        // StartCoroutine does not run a coroutine on an inactive object, so price caching is
        // skipped in that case.
        if(gameObject.activeSelf)
            StartCoroutine(LoadStingItemsDonate());
    }

    public IEnumerator LoadStingItemsDonate()
    {
        // Prices are fetched only while the entry at index 4, the last one the loop below writes,
        // reads "ERROR".
        if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 4) == "ERROR")
        {
            // One 10-second budget covers both the wait for initialization and the price loop, so
            // a timeout can leave nothing, or only some prices, written.
            float time = 0f;
            while(!IsInitialized())
            {
                time += Time.deltaTime;
                if(time > 10f)
                {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }

            // Only the first five IDs get a cached price; indices 5 to 7 are not written here.
            for(int i = 0; i < 5; i++)
            {
                time += Time.deltaTime;
                if(time > 10f)
                {
                    yield break;
                }
                PrefManager.SetPref(PrefManager.stringItemDonate, 
                                    i, 
                                    m_StoreController.products.WithID(magazineItems[i]).metadata.localizedPriceString);
                
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// OnInitialized sets both fields together, so either one being null means IAP is not ready.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The id is an index into magazineItems, from 0 to 7 in the order the IDs were added.
    /// </summary>
    public void BuyConsumable(int id)
    {
        BuyProductID(magazineItems[id]);
    }

    /// <summary>
    /// The request is dropped with no feedback when IAP is not ready, when the product is unknown
    /// or unavailable, or when an exception is thrown.
    /// </summary>
    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized()){
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase){
                    m_StoreController.InitiatePurchase(product);
                }
                else{
                    //Product is not available for purchase.
                }
            }
            else{
                //IAP is not Working.
            }
        }
        catch (Exception){
            //Exception Occured
        }
    }

    /// <summary>
    /// Stores the pair in static fields, which IsInitialized and the price coroutine check.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        //Called when Unity IAP is ready to make purchases
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        //Called when Unity IAP encounters an unrecoverable initialization error.
    }

    /// <summary>
    /// A receipt that fails validation grants nothing, but the method still returns Complete, so
    /// the store treats that purchase as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
#region FOR_IAP
        bool validPurchase = true;

        // Checks the receipt against the Google Play and Apple tangle data and this app's
        // identifier; only IAPSecurityException counts as a failure.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                AppleTangle.Data(), Application.identifier);
        try{
            // On Google Play, result will have a single product Id.
            // On Apple stores receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
        }
        catch (IAPSecurityException) {
            validPurchase = false;
        }

        if (validPurchase) {
#endregion
#region FOR_SUB
//THIS IS ONLY TO SUB MAGAZINE
        if(bonusMenu != null)
        {   
        // IDs are compared ordinally with list positions. Positions 0 to 4 give 2000, 6000, 14000,
        // 37000 and 170000, and in this branch positions 5 to 7 give 6000, 18000 and 40000.
        if (String.Equals(args.purchasedProduct.definition.id, magazineItems[0], StringComparison.Ordinal))
        {
            // Each branch adds the same amount to MagazineMoney and TotalMoney and then updates
            // the bonus menu. For example, pack 2 with MagazineMoney at 500 leaves 14500.
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 2000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 2000);
            bonusMenu.UpdateAfterDonate(2000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[1], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 6000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 6000);
            bonusMenu.UpdateAfterDonate(6000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[2], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 14000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 14000);
            bonusMenu.UpdateAfterDonate(14000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[3], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 37000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 37000);
            bonusMenu.UpdateAfterDonate(37000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[4], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 170000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 170000);
            bonusMenu.UpdateAfterDonate(170000);
        }

        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[5], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 6000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 6000);
            bonusMenu.UpdateAfterDonate(6000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[6], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 18000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 18000);
            bonusMenu.UpdateAfterDonate(18000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[7], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 40000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 40000);
            bonusMenu.UpdateAfterDonate(40000);
        }
        }
#endregion
            
#region FOR_MAIN_MENU_BUTTON
        else
        {
        // In this branch, positions 5 to 7 give 4000, 12000 and 28000, while positions 0 to 4 give
        // the same amounts as in the bonus-menu branch.
        if (String.Equals(args.purchasedProduct.definition.id, magazineItems[0], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 2000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 2000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            // SpecialOffer only rises: it is set to the pack's level (1 for this pack) when it is
            // missing or lower, and it is never lowered. Every purchase in this branch also resets
            // SpecialOfferCount to 0.
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 1);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 1)
                PrefManager.SetPref(PrefManager.SpecialOffer, 1);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[1], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 6000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 6000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            // This pack uses level 2, so an existing value of 2 or higher is kept.
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 2)
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[2], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 14000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 14000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 2)
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[3], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 37000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 37000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 2)
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[4], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 170000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 170000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 2)
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }

        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[5], StringComparison.Ordinal))
        {
            // Pack 5 uses level 1, like pack 0; every other pack in this branch uses level 2.
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 4000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 4000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 1);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 1)
                PrefManager.SetPref(PrefManager.SpecialOffer, 1);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[6], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 12000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 12000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 2)
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, magazineItems[7], StringComparison.Ordinal))
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 28000);
            PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 28000);
            MagazineController.RefrashMoneyAfterAD();
            buyButton.CallFromPurchaser();
            if(!PrefManager.HasPref(PrefManager.SpecialOffer))
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            else if(PrefManager.GetIntPref(PrefManager.SpecialOffer) < 2)
                PrefManager.SetPref(PrefManager.SpecialOffer, 2);
            
            PrefManager.SetPref(PrefManager.SpecialOfferCount, 0);
        }
        }
#endregion

#region FOR_IAP_2
        }
#endregion
        // Returned for valid receipts, invalid receipts and unmatched IDs alike.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        //Called when a purchase fails.
    }
}
