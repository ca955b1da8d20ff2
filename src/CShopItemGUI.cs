/*
 * Shop entry widget; its Get button sends the configured product to the shop screen.
 */
using UnityEngine;

public class CShopItemGUI : CInteractionBase
{
	public CInApps.Products _Product;
	public TextMesh _Label;
	public TextMesh _Price;
	public TextMesh _Info;
	public FUIButton _GetButton;

	public void OnGetPress()
	{		
		_GameLogic._ShopScreen.OnGetCoins(_Product);	
	}
}
