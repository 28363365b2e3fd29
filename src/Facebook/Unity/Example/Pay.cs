/*
 * Adds a product field and a button to the example menu that start a canvas payment for the
 * product typed in.
 */
using UnityEngine;
using Facebook.Unity;
using Facebook.Unity.Example;

namespace Facebook.Unity.Example
{
    class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Quantity is fixed at 1 and the optional arguments are null; the result goes to the
            // menu's HandleResult.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                this.HandleResult);
        }
    }
}
