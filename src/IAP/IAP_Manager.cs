using UnityEngine;

namespace IAP {
    // Inside the namespace block, so that Product here is the billing product and not the global
    // Product of FB_Purchase.
    using UnityEngine.Purchasing;

    /// <summary>
    /// Buys gem products through the billing service and puts the gems of a completed purchase in
    /// the record.
    /// </summary>
    public class IAP_Manager : MonoBehaviour, IStoreListener {

        public IAP_ProductList productList;

        private IStoreController controller;
        private int pendingGem;                 // gems of the purchase in progress

        private void Start() {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (int i = 0; i < productList.productDetails.Count; i++) {
                builder.AddProduct(productList.productDetails[i].productId, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        #region Buy

        public void BuyGem(string productID, int gem_value) {
            if (controller == null) {
                Debug.Log("IAP not initialized, cannot buy " + productID);
                return;
            }
            pendingGem = gem_value;
            controller.InitiatePurchase(productID);
        }

        #endregion Buy

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            this.controller = controller;
            Debug.Log("IAP initialized");
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            Debug.Log("IAP initialize failed : " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
            Data_Manager.Instance.playerData.gem += pendingGem;
            Data_Manager.Instance.SaveData();
            Debug.Log("Purchase complete : " + args.purchasedProduct.definition.id + ", gems +" + pendingGem);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
            Debug.Log("Purchase failed : " + product.definition.id + ", " + failureReason);
        }

        #endregion IStoreListener
    }
}
