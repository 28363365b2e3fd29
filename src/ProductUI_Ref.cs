/*
 * Holds the UI references for one shop entry; Product_Manager fills the fields and wires the buy
 * button itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductUI_Ref : MonoBehaviour
{
    public Image icon;
    public Text title;
    public Text description;
    public Text price;
    public Button buyButton;

    void Start()
    {

    }

    public void AddBuyListener()
    {
        

    }

}
