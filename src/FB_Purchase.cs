/*
 * Loads the app's Facebook product catalogue and handles canvas payments. Start launches a
 * coroutine that waits for login and then requests the products and the purchase history.
 * ProductCallBack rebuilds productList, sorted by ascending price_cents, and sets receivedPL.
 * BuyProduct stores the chosen product in currentProduct and opens the pay dialog. On a completed
 * payment, IPayCallBack sets hasPaid and starts ConsumePurchase. That coroutine posts a consume
 * request and credits gems. A second BuyProduct before the callback replaces currentProduct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using System;
using SimpleJSON;
using Facebook.MiniJSON;
using UnityEngine.UI;

[System.Serializable]
public class Product
{
	public string id;
	public string title;
	public string description;
	public string price;
	public int price_cents;
	public string image;
	public string product_url;

	public Product(string product_id,string title,string descrip,string price,string price_cents)
	{
		this.id = product_id;
		this.title = title;
		this.description= descrip;
		this.price = price;
		// int.Parse needs a plain integer string, for example "199" gives 199. A null or
		// non-numeric value throws, which aborts the whole product callback.
		this.price_cents = int.Parse(price_cents);
	}
}
public class FB_Purchase : MonoBehaviour
{
	FB_Manager fbManager;
	public List<Product> productList;

	public bool receivedPL;

	public bool hasPaid;
	Product currentProduct;

	public Text debugText;

	public void Awake()
	{
		fbManager = FB_Manager.Instance;
	}
	public void Start()
	{
		receivedPL = false;
		StartCoroutine(IGetProduct());
	}

	private IEnumerator IGetProduct()
	{
		yield return new WaitUntil(() => FB.IsLoggedIn);
		FB.API("/" + FB.AppId + "/products", HttpMethod.GET, ProductCallBack);
		FB.API("/app/purchases", HttpMethod.GET, PurchasesCallback);
	}

	private void ProductCallBack(IGraphResult result)
	{
		fbManager.isProcesing = true;
		Debug.Log("Product callback :" + result.RawResult.ToString());
		productList.Clear();
		//parsing JSON
		var data = JSONNode.Parse(result.RawResult);
		// Uses the response's first top-level value as the product array.
		data = data[0];

		for (int i = 0; i < data.Count; i++)
		{
			var item = new Product((string)data[i]["product_id"], (string)data[i]["title"], (string)data[i]["description"],
				(string)data[i]["price"], (string)data[i]["price_amount_cents"]);
			productList.Add(item);
		}
		// Sorts cheapest first: cents 499, 99 and 199 end up as 99, 199, 499.
		productList.Sort(delegate (Product x, Product y)
		{
			return x.price_cents.CompareTo(y.price_cents);
		});
		receivedPL = true;
		DebugProductList();
	}
	private void DebugProductList()
	{
		for (int i = 0; i < productList.Count; i++)
		{
			Product p = productList[i];
			Debug.Log(p.title + "\t" + p.price);
		}
	}

	public void BuyProduct(Product product)
	{
		currentProduct = product;
		// Pays for exactly one unit of the stored product's id with action "purchaseiap". The
		// optional arguments are left null.
		FB.Canvas.PayWithProductId(
			currentProduct.id,
			"purchaseiap",
			1,
			null,
			null,
			null,
			null,
			null,
			IPayCallBack
		);
	}

	public void BuyTest()
	{
		// Uses the same payment flow and callback as BuyProduct, but identifies the item by a
		// product page URL instead of an id.
		FB.Canvas.Pay(
			"https://shop.example/GoldenBoot2/FB_Products/Product1.html"
			, "purchaseiap"
			, 1
			, null
			, null
			, null
			, null
			, null
			, IPayCallBack
		);
	}

	private void IPayCallBack(IPayResult result)
	{
		// The raw result is shown before any check, so cancelled and failed payments also appear
		// in debugText.
		debugText.text = result.RawResult;
		if (result.Cancelled)
		{
			Debug.Log("User canceled payment");
			return;
		}
		else if (result.Error != null)
		{
			Debug.Log(result.Error);
			return;
		}

		var jsonnode = SimpleJSON.JSON.Parse(result.RawResult);
		Debug.Log(result.RawResult);
		Debug.Log(jsonnode);

		// Expects a "response" object carrying "status" and "purchase_token".
		var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		var response = dict["response"] as Dictionary<string, object>;
		// Any status other than "completed" ends here without granting anything.
		if (Convert.ToString(response["status"]) == "completed")
		{
			hasPaid = true;
			StartCoroutine(ConsumePurchase(Convert.ToString(response["purchase_token"]), currentProduct));
		}
	}

	//Query purchase history of users
	void PurchasesCallback(IGraphResult result)
	{
		if (result.Error != null)
		{
			Debug.Log(result.Error);
		}

		Debug.Log(result.RawResult);
		var jsonnode = SimpleJSON.JSON.Parse(result.RawResult);
		Debug.Log(jsonnode);

		if (jsonnode == null)
		{
			Debug.Log("no purchase data");
			return;
		}
	}

	private IEnumerator ConsumePurchase(string purchaseToken, Product product)
	{
		// When started from IPayCallBack, hasPaid is already true, so this wait passes on its
		// first check.
		yield return new WaitUntil(() => hasPaid);
		//Consume in App product from user account.(for service products)
		FB.API('/' + purchaseToken + "/consume", HttpMethod.POST, (IGraphResult result) =>
		{
			Debug.Log("consuming product " + product.id + "with purchase token" + purchaseToken);
			Debug.Log("Result: " + result);
		});

		// Adds a fixed 100 gems for every product. The credit is applied as soon as the request is
		// issued, before its result arrives.
		Data_Manager.Instance.playerData.gem += 100;
	}
}
