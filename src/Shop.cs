using UnityEngine;

/// <summary>
/// The shop menu: each product button buys through the purchaser.
/// </summary>
public class Shop : MonoBehaviour {
	public void Buy (string productId) {
		Purchaser.Instance.PurchaseProduct (productId);
	}
}
