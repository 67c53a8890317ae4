/*
 * One day tile of the daily bonus panel. The controller calls `SetUsed` to grey out past days and
 * `SetActive` to mark today's tile. Only the active tile forwards a touch to `ClaimReward`.
 */
using UnityEngine;

public class DailyBonusButton : Touchable 
{
	public DailyBonusController dailyBonusController;
	public GameObject[] usedObjects;
	public GameObject[] activeObjects;
	public SpriteRenderer[] spriteRenderers;
	public TextMesh rewardText;
	public TextMesh dayText;
	public SpriteRenderer rewardSprite;
	
	private bool active;
	
	public override void OnTouchUp()
	{
		if(active)
			dailyBonusController.ClaimReward();
	}
	
	public void SetUsed(bool value)
	{
		for(int i = 0; i < usedObjects.Length;i++)
		{
			usedObjects[i].SetActive(value);
		}
		
		// Passing false hides the overlays but leaves colours as they are; true fades sprites and
		// both texts to half alpha.
		if(value)
		{
			for(int i = 0;i<spriteRenderers.Length;i++)
			{
				spriteRenderers[i].color = new Color(spriteRenderers[i].color.r,spriteRenderers[i].color.g,spriteRenderers[i].color.b,0.5f);
			}
			
			rewardText.color = new Color(rewardText.color.r,rewardText.color.g,rewardText.color.b,0.5f);				
			dayText.color = new Color(dayText.color.r,dayText.color.g,dayText.color.b,0.5f);
		}
	}
	
	public void SetActive(bool value)
	{
		for(int i = 0; i < activeObjects.Length;i++)
		{
			activeObjects[i].SetActive(value);
		}
		
		// This flag gates `OnTouchUp`, so only today's tile can claim.
		active = value;
	}
}
