/*
 * Tracks whether the full game is unlocked by answering OuyaSDK receipt and purchase callbacks,
 * and reports each outcome as a named call through Master.caller. Every check starts with a
 * receipts request. The receipt callback either confirms ownership, or opens a purchase for the
 * one product when buying or when the local flag claims an unlock with no receipt. buyingGame
 * carries the intent to buy from askForBuy into that callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class OuyaShop : OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener {

	static OuyaSDK.Purchasable purchasable;

	public static OuyaShop instance;
	static bool buyingGame = false;

	/// <summary>
	/// Creating an instance registers it for both kinds of callback and replaces the static
	/// instance and purchasable.
	/// </summary>
	public OuyaShop(){
		instance = this;
		OuyaSDK.registerRequestReceiptsListener (this);
		OuyaSDK.registerRequestPurchaseListener (this);
		
		purchasable = new OuyaSDK.Purchasable();
		purchasable.productId = "toto_fullgame_001";
	}

	public static void isGamePurchased()
	{
		Debug.Log("IS GAME PURCHASED?");
		OuyaSDK.requestReceipts ();
	}

	public static void askForBuy()
	{
		Master.stats.progressionStats.unlockedGame = false;
		buyingGame = true;
		isGamePurchased ();
	}



	public void RequestPurchaseOnSuccess(OuyaSDK.Product product)
	{
		if (product.identifier == "toto_fullgame_001") {
			fullGameBought();
		}
	}

	public static void fullGameBoughtTest()
	{
		Master.stats.progressionStats.unlockedGame = true;
		Master.caller.Call ("alreadyBought");
	}

	public void fullGameBought()
	{
		Master.stats.progressionStats.unlockedGame = true;
		Master.caller.Call ("BoughtGame");
	}

	public void RequestPurchaseOnFailure(int errorCode, string errorMessage)
	{
		Debug.Log(errorMessage);
	}

	public void RequestReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
	{
		Debug.Log("RECEIPT SUCCESS");

		if (receipts.Count > 0) {
			foreach (OuyaSDK.Receipt recep in receipts) {
				if (recep.identifier == "toto_fullgame_001") {
					Master.stats.progressionStats.unlockedGame = true;
					Master.caller.Call ("alreadyBought");
					return;
				}
			}
		}
		// No matching receipt was found. If unlockedGame is true from saved stats, it is cleared
		// and saved before the purchase request. On the askForBuy path the flag is already false,
		// so buyingGame alone triggers the request.
		if (Master.stats.progressionStats.unlockedGame || buyingGame) {
			if(Master.stats.progressionStats.unlockedGame){
				Master.stats.progressionStats.unlockedGame = false;
				StatsCentral.save();
			}
			OuyaSDK.requestPurchase(purchasable);
		}
		buyingGame = false;
	}

	public void RequestReceiptsOnFailure(int errorCode, string errorMessage)
	{
		if (Master.stats.progressionStats.unlockedGame) {
			Master.caller.Call ("alreadyBought");
		} else if(buyingGame) {
			Master.caller.Call ("buyFailure");
		}
		Debug.Log("HANDLED ERROR: " + errorMessage);
	}

	public void RequestReceiptsOnCancel()
	{
		Master.caller.Call ("purchaseCancelled");
	}

	public void RequestPurchaseOnCancel(){
		Master.caller.Call ("purchaseCancelled");

	}
}
