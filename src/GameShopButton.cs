/*
 * Shop button that shows its purchase type's price, and reward if a label exists, on each enable.
 * It shrinks while pressed. On release it buys only when online and ads are not blocking the UI.
 */
using UnityEngine;

public class GameShopButton : Multitouchable
{
		public ShopManager.PurchaseType purchaseType;
		
		public TextMesh priceText;
		public TextMesh purchaseText;
		
		Vector3 originalScale;
		
		void Awake ()
		{
				// Saved once, so press and release scale against the authored size instead of
				// compounding.
				originalScale = gameObject.transform.localScale;
		}
		
		void OnEnable ()
		{
				priceText.text = ShopManager.instance.GetPrice (purchaseType);
				if (purchaseText != null)
						purchaseText.text = ShopManager.instance.GetReward (purchaseType).StringAmount;
		}
		
		public override void OnTouchDown (Vector3 touchPosition)
		{
				SoundManager.instance.PlayButtonSound ();
				// Shrinks to 90% over 0.2 s and ignores time scale, so it still animates when
				// Time.timeScale is zero.
				iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale * 0.9f, 
					                                   "time", 0.2f,
					                                   "ignoretimescale", true));
				
		}
		
		public override void OnTouchUp ()
		{
				iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale,
					                                   "time", 0.2f,
					                                   "ignoretimescale", true));
				if(Connectivity.IsInternetConnected())
				{
						if (AdManager.blockUI)
								return;
						
						ShopManager.instance.Buy (purchaseType);
				}
			
		}
}
