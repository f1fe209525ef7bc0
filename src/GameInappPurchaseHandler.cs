/*
 * Sells the six coin packs of the BuyCoins panel through the store. A paid purchase hands the
 * pack's coins to MainMenuSceneHandler; an unpaid one credits nothing.
 */
using UnityEngine;
using Stores;

public class GameInappPurchaseHandler : MonoBehaviour {
	private string[] productIdArr = new string[6]{"coins_pack_1", "coins_pack_2", "coins_pack_3", "coins_pack_4", "coins_pack_5", "coins_pack_6"};
	private int[] productCoinsArr = new int[6]{10000, 25000, 60000, 150000, 400000, 1000000};

	public void BuyProduct(int productIndex) {
		int coins = productCoinsArr [productIndex];
		Store.Instance.Purchase (productIdArr [productIndex], (bool isPaid) => {
			if (isPaid) {
				GetComponent<MainMenuSceneHandler> ().OnInappPurchaseSuccess (coins);
			}
		});
	}
}
