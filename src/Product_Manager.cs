/*
 * Builds the shop list. A coroutine started in Start waits until FB_Purchase reports that its
 * product list has arrived, then copies that list. It creates one prefab entry per product under
 * productContent, fills in each entry's icon, title, description and price, and points each buy
 * button at FB_Purchase.BuyProduct. FB_Purchase is found in Awake on the FB_Manager singleton's
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Product_Manager : MonoBehaviour
{
    public GameObject productInfoPrefab;
    public List<Product> productList;
    public Sprite IconPlaceHolder;
    public GameObject productContent;
    private List<GameObject> productInfoList = new List<GameObject>();
    private FB_Manager fbManager;
    private FB_Purchase fbPurchase;

    void Awake()
    {
        fbManager = FB_Manager.Instance;
        fbPurchase = fbManager.gameObject.GetComponent<FB_Purchase>();
    }
    void Start()
    {
        productInfoList.Clear();

        //productList has been prepared in FBPurchase
        StartCoroutine(GetProductData());
    }

    System.Collections.IEnumerator GetProductData()
    {
        // This polls every frame until receivedPL is true, then continues on the same frame.
        yield return new WaitUntil(() =>
        {
            return fbPurchase.receivedPL;
        });
        productList = fbPurchase.productList;
        CreateProducts();
        UpdateProducts();
    }

    void CreateProducts()
    {
        // The field is initialised non-null and only ever replaced with new lists, so this always
        // starts a fresh list.
        if (productInfoList != null)
        {
            productInfoList = new List<GameObject>();
        }

        for (int i = 0; i < productList.Count; i++)
        {
            productInfoList.Add(Instantiate(productInfoPrefab, productContent.transform));
        }
    }

    void UpdateProducts()
    {
        // Entries are matched to products by index i, which relies on CreateProducts having made
        // one entry per product in the same order.
        for (int i = 0; i < productInfoList.Count; i++)
        {
            ProductUI_Ref productUI = productInfoList[i].GetComponent<ProductUI_Ref>();

            productUI.icon.sprite = IconPlaceHolder;
            productUI.title.text = productList[i].title;
            productUI.description.text = productList[i].description;
            productUI.price.text = productList[i].price;

            Button btn = productUI.buyButton;
            // Copying to a local gives each button's lambda its own product.
            Product product = productList[i];
            btn.onClick.AddListener(() => fbPurchase.BuyProduct(product));
        }
    }

    void OnDestroy()
    {
    }

}
