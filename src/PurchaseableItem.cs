/// <summary>
/// A prize item that can also be handed over outside the prize menu, as FBPrize does.
/// </summary>
public class PurchaseableItem : PrizeItem {

	public void OnPressed(){
		Give();
	}
}
