/*
 * Drives the prize screen. GiveGift unlocks a prize and remembers it. ShowCloseButtons fades in
 * the exit buttons. Close applies the remembered prize when asked, so GiveGift must come before
 * Close(true).
 */
using UnityEngine;

public class PrizeGiver : MonoBehaviour {

	[SerializeField] PrizeItem[] prizes;
	[SerializeField] Animation exitButtons;
	PrizeItem lastPrize;
	[SerializeField] AudioClip[] giftSounds;


	public void GiveGift(){
		PrizeItem prizeItem = null;
		// Up to 30 random draws look for a prize that is still locked.
		for(int i = 0; i < 30; ++i){
			int prizeIndx = Random.Range(0,prizes.Length);
			if(!prizes[prizeIndx].IsUnlocked()){
				prizeItem = prizes[prizeIndx];
				break;
			}
		}
		// If every draw hit an unlocked prize, the first locked one in array order is taken.
		if(prizeItem == null){
			for(int i = 0; i < prizes.Length; ++i){
				if(!prizes[i].IsUnlocked()){
					prizeItem = prizes[i];
					break;
				}
			}
		}
		// Every prize is already unlocked, so a random one is given again.
		if(prizeItem == null){
			prizeItem = prizes[Random.Range(0,prizes.Length)];
		}
		prizeItem.Give();
		lastPrize = prizeItem;
	}

	public void ShowCloseButtons(){
		exitButtons.gameObject.SetActive(true);
		exitButtons.Play ("fadeIn 1");
	}
	
	public void Close(bool usePrize){
		if(usePrize){
			lastPrize.Use();
		}
		GetComponent<Animator>().SetTrigger("dismiss");
		exitButtons.gameObject.SetActive(false);
	}

	public void ClosePrizeMenu(){
		MenusController.Instance().ClosePrizeMenu ();
	}

	public void PlaySound(int audioType){
		AudioSource.PlayClipAtPoint(giftSounds[audioType],Vector3.zero);
	}



}
