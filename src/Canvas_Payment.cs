using System;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using IAP;

#pragma warning disable CS0618 // Type or member is obsolete

/// <summary>
/// Store screen for Facebook canvas payments. It builds one buy button per configured product.
/// After a payment it adds gems on the server before consuming the purchase token.
/// </summary>
public class Canvas_Payment : MonoBehaviour
{
    #region Variables
    private FB_Manager fbManager;               //Facebook Manager object
    private Data_Manager dataManager;           //Data Manager object
    private Product currentProduct;             //Current Product that was sent for payment     
    private string addGem_uri;                  //Server Php to call when giving Gem
    private string receipt_uri;                 //Server Php to call when checking for IAP Receipt

    [Header("IAP_MANAGER for GooglePlay/Apple")]
    //IAP MANAGER FROM MOBILE AND APPLE
    public IAP_Manager iapManager;

    [Space(1.0f)]
    [Header("Product Details")]
    public IAP_ProductList iap_productList;          //List of product to add in UI
    private List<ProductDetails> productDetails;    //List of product to add in UI

    [Header("Product UI")]
    [Space(5.0f)]
    public GameObject productUIPrefab;                //Prefab of Product UI to put inside the content
    public Transform content;                         //The content which is scrollable
    private List<GameObject> productUI = new List<GameObject>();
    [Space(5.0f)]
    public bool useProductId = true;                  //Use the assign product GUID instead of the one coming from JS.
                                                      
    //Testing UI
    [Header("Debug UI")]
    public GameObject targetCanvas;                   //The Testing Canvas used for displaying success process
    public GameObject noticePrefab;                   //The Notice Prefab that is spawned to 
    public Text gemValue;
    #endregion

    #region Functions

    //AWAKE INITIALIZE EVERYTHING
    public void Awake()
    {
        Initialize();                                   //Initialize All Variables

        // This runs after Initialize so the product list is already in place. Both URIs come from
        // the same IAP_ProductList component.
        addGem_uri = iap_productList.addGem_uri;        //Get Database URI for addingGem
        receipt_uri = iap_productList.receipt_uri;      //Get Database URI for getting Receipt
    }

    public void Start()
    {
        hasPaid = false;                                //Initialize HasPaid Value to be false
        CreateProductUI();                              //Create Product UI
        // This runs after CreateProductUI. productDetails must be set by then, because the
        // purchase check looks up gem_value in it.
        CheckForUnconsumedPurchase();                   //Deliver gems still owed for a purchase
    }

    //Used to Initialize the component Database/FB manager
    public void Initialize()
    {
        fbManager = FB_Manager.Instance;                //Prepare FB Manager 
        dataManager = Data_Manager.Instance;            //Prepare Data Manager

        //Get Product Details from iap_ProductList
        if (iap_productList != null)
            productDetails = iap_productList.productDetails;

        //Get IAP MANAGER Reference
        if (iapManager == null)
        {
            iapManager = GetComponent<IAP_Manager>();
        }
    }

    //Check consumable Purchase
    private void CheckForUnconsumedPurchase()
    {
        // Asks the Graph API for this app's purchases. The reply arrives later, in CheckPurchased.
        FB.API("/app/purchases", HttpMethod.GET, CheckPurchased);
    }

    //Attempt to check for purchased items
    private void CheckPurchased(IGraphResult result)
    {
        JSONNode returnResult = JSON.Parse(result.RawResult);

        // Only the first entry of "data" is examined. An empty list or a missing key ends the
        // check with nothing to deliver.
        if (returnResult["data"][0] == null)
            return;
        else
            returnResult = returnResult["data"][0];

        // All three fields are required. A purchase missing any of them is ignored.
        if (returnResult["product_id"] == null || returnResult["purchase_token"] == null || returnResult["consumed"] == null)
            return;

        // The consumed flag is compared as text, ignoring case, so "false" and "False" both count
        // as unconsumed.
        if (string.Equals((string)returnResult["consumed"],"false", StringComparison.OrdinalIgnoreCase))
        {
            debugText.text += "\nWe seem to owe you some gems, please wait a moment.";

            string purchaseToken = (string)returnResult["purchase_token"];
            string productID = (string)returnResult["product_id"];

            // Product IDs match regardless of case. If IDs repeat, the last match sets gem_value.
            for(int i = 0; i < productDetails.Count; i++)
            {
                if (string.Equals(productID, productDetails[i].productId, StringComparison.OrdinalIgnoreCase))
                {
                    gem_value = productDetails[i].gem_value;
                }
            }

            // gem_value has to be set before this point, because IAddGem posts whatever value the
            // field holds when it runs.
            hasPaid = true;
            StartCoroutine(ConsumePurchase(purchaseToken));
        }
        else
        {
            Debug.Log("Product already consumed! ");
        }
    }

    //Create Product UI for store
    private void CreateProductUI()
    {
        // The second condition stops duplicate buttons if this runs again after productUI is
        // already filled.
        for (int i = 0;i < productDetails.Count && productUI.Count < productDetails.Count;i++)
        {
            //Get Reference of Temporary ProductDetails from Promised Details
            ProductDetails tempDetails = productDetails[i];

            //Spawn ProductUI from Preset
            GameObject spawnedItem = Instantiate(productUIPrefab, content);
            ProductUI_Ref rf = spawnedItem.GetComponent<ProductUI_Ref>();
            // gemImage is indexed in step with productDetails, so it needs at least as many
            // sprites as there are products.
            rf.icon.sprite = gemImage[i];

            //Increase the Size of the image other than the first image
            if(i > 0)
            {
                RectTransform size = rf.icon.GetComponent<RectTransform>();
                size.sizeDelta = new Vector2(150.0f, 150.0f);
            }

            //Replace all necessary variables for UI with details
            rf.title.text = tempDetails.title;                              
            rf.description.text = tempDetails.description;
            rf.price.text = tempDetails.price + " " + tempDetails.currency;
            
            //Add listener to Button to call BuyProduct
            Button targetButton = rf.buyButton;

            Debug.Log(rf.price.text);
            // tempDetails is declared inside the loop body, so each lambda captures its own
            // product rather than the last one.
            targetButton.onClick.AddListener(() => BuyProduct(tempDetails.product_url,tempDetails.productId, tempDetails.gem_value));

            //Add into list to cleanup the listener later
            productUI.Add(spawnedItem);
        }
    }

    //Function: Buy Product , called by buyButton
    public void BuyProduct(string productUrl , string productID , int gem_value)
    {
        // Runs as a coroutine so the login session check finishes before the purchase starts.
        StartCoroutine(IBuyProduct_FB(productUrl,productID , gem_value));
    }

    //CoroutineBuyProduct
    private IEnumerator IBuyProduct_FB(string productUrl , string productID, int gem_value)
    {
        //Ensure that the UserID is recorded before buying any product
        yield return StartCoroutine(dataManager.CheckLoginSession());

        //For Beta Features, just buy the product from IAP_MANAGER
        if (iapManager == null)
        {
            Debug.Log("IAP MANAGER IS NULL");
        }
        else
            iapManager.BuyGem(productID, gem_value);

        yield break;
    }

    //Test Form
    public void BuyTest()
    {
        //0.1 USD , product = productcurrency_amount
        FB.Canvas.Pay ("https://store.example/GoldenBoot2/FB_Products/Product1.html", "purchaseiap", 1, null, null,null,null , null, IPayCallBack);
    }

    //FB_PAY CALLBACK
    private void IPayCallBack(IPayResult result)
    {
        //No error , if the user cancels
        if (result.Cancelled)
        {
            // Cancelling is not treated as an error. Nothing is delivered and no token is
            // consumed.
            Debug.Log("User canceled payment");
            return;
        }

        //Error , if payment fails
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            return;
        }

        // The purchase token sits under "response". It is the token the consume call later uses.
        var returnResult = JSON.Parse(result.RawResult);
        string status = (string) returnResult["response"]["status"];
        string purchaseToken = (string) returnResult["response"]["purchase_token"];
            
        debugText.text += "\n\nPurchase Status : <color=green>" + status + "</color>";
        hasPaid = true;
        StartCoroutine(ConsumePurchase(purchaseToken));
    }
        
    //Consume Purchase
    #region ConsumePurchase
    public bool hasPaid = false;   //Used to check for CheckForUnconsume function
    public Text debugText;
    private IEnumerator ConsumePurchase(string purchaseToken)
    {
        yield return new WaitUntil(() => hasPaid = true);   //To Ensure that it still makes a call to consume when it couldn't not give gem

        StartCoroutine(IAddGem(purchaseToken));
    }
    //GIVING GEM

    #region IAddGem
    [Header("Robin Testing")]
    [SerializeField]
    private List<Sprite> gemImage;
    private int gem_value;                      //Variable to hold gem_Value which is passed in via productedtails
    /// <summary>
    /// Gems are granted on the server first. The Facebook consume call is made only after the
    /// server request succeeds, so a failed grant leaves the purchase unconsumed and
    /// CheckForUnconsumedPurchase can deliver it on a later start.
    /// </summary>
    private IEnumerator IAddGem(string purchaseToken)
    {
        WWWForm form = new WWWForm();

        //Form is (SQLName , localVariable)
        form.AddField("UserID", dataManager.userID);
        form.AddField("Gem", gem_value);

        WWW www = new WWW(addGem_uri, form);

        yield return www;

        //THERE IS ERROR , OR NO ERROR
        if (www.error != null)
        {
            // On failure the token stays unconsumed, so the gems can still be claimed after a
            // restart.
            Debug.Log("Fail to give gem, purchase not consume!");

            debugText.text += "\nFailed to give gem : <color=red>" + gem_value + "</color>\n Please restart gem to obtain the gems";
           
            FailToGiveGemMessageBox();
        }
        else
        {
            Debug.Log("Succesfully give Gem!");
            // The consume result is only logged. The message box and local gem count update
            // without waiting for it.
            FB.API("/" + purchaseToken + "/consume", HttpMethod.POST, result => {
                Debug.Log("consuming product with purchase token" + purchaseToken);
                Debug.Log("Result: " + result);
            });

            CreateMessageBox(gem_value.ToString());
            debugText.text += "\nGems Obtained : <color=red>" + gem_value + "</color>";
            
            //Update the Gem in playerData
            dataManager.playerData.gem += gem_value;
        }

        yield break;
    }
    #endregion

    #region MessageBoxInvokes

    /// <summary>
    /// Create a message box with dynamically created , or always enable it
    /// </summary>
    private void CreateMessageBox(string message)
    {
        Debug.Log("Create Message Box");
        Debug.Log("noticePrefab SetActive");

        // noticePrefab is an existing object that is switched on and reused, not instantiated. The
        // icon is shown for a successful grant.
        noticePrefab.SetActive(true);
        noticePrefab.GetComponent<NoticeRef>().image.gameObject.SetActive(true);
        noticePrefab.GetComponent<NoticeRef>().contents.text = message;
    }

    /// <summary>
    /// Returns fail message box if Gem Giving failed
    /// </summary>
    private void FailToGiveGemMessageBox()
    {
        Debug.Log("Fail To Give Gem Message Box");

        // Unlike CreateMessageBox, this returns quietly when the notice or canvas is unassigned.
        if (noticePrefab == null || targetCanvas == null)
            return;

        string message = "Please restart the game and enter the store again to receive your gems";
        string header = "Error : Connection Failure";

        noticePrefab.SetActive(true);
        // Hides the icon that CreateMessageBox shows, since the same object serves both messages.
        noticePrefab.GetComponent<NoticeRef>().image.gameObject.SetActive(false);
        noticePrefab.GetComponent<NoticeRef>().header.text = header;
        noticePrefab.GetComponent<NoticeRef>().contents.text = message;

    }

    #endregion

    #endregion

    //Clean up Resources
    private void OnDestroy()
    {
        // These listeners were added in CreateProductUI. Removing them drops the lambdas that
        // reference this component.
        for(int i = 0; i < productUI.Count; i++)
        {
            //GET BUTTON REFERENCE
            GameObject target = productUI[i];
            ProductUI_Ref rf = target.GetComponent<ProductUI_Ref>();
            Button targetButton = rf.buyButton;
            
            //REMOVE ALL LISTENERS
            targetButton.onClick.RemoveAllListeners();
        }

        productUI.Clear();
    }

    #endregion

}
