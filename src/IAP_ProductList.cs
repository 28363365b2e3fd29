/*
 * Holds the store's product entries and the two server addresses that the payment canvas copies in
 * its Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class IAP_ProductList : MonoBehaviour
{
    [Header("Product Details")]
    public List<ProductDetails> productDetails;

    public string addGem_uri= "https://store.example/GoldenBoot2/PHP/addGem.php";
    public string receipt_uri = "https://store.example/GoldenBoot2/PHP/iap_receipt.php";
}
