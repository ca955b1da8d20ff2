/*
 * Shop screen that gives coins through in-app purchases or through free actions: watching a
 * rewarded video, tweeting, following, liking and rating. Activate asks the in-app layer for
 * products, and OnProductList rebuilds the paid grid from the reply, reading each coin amount from
 * the first word of the product title. Free actions set a done flag on the player, add coins
 * through IncrementCoins and call Layout, which hides finished items. Two checkboxes switch
 * between the paid and free grids. _FromScreen tells OnBack which screen to fold back to.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class CShopScreen : CBaseScreen, IContextScreen
{
  private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
  private const string TWEET_LANGUAGE = "en";

  public FUIButton _BackButton;
  public GameObject _InfoLabel;
  public FUIButton _MenuLargeCollider;
  public FUICheckbox coinsCheckbox;
  public TextMesh coinsCheckboxLabel;
  public FUICheckbox freeCheckbox;
  public TextMesh freeCheckboxLabel;
  public FUIEditorGrid _FreeItemsGrid;
  public FUIEditorGrid _PaidItemsGrid;

  /// <summary>
  /// Rebuilt in OnProductList; both SetColorScheme and the rebuild recolor these items' buttons.
  /// </summary>
  public List<CShopItemGUI> _PaidShopItems = new List<CShopItemGUI>();
  public List<CShopItemGUI> _FreeShopItems;

  public GameObject _ItemPrefab;
  public GameObject _WatchVideoItem;
  public GameObject _TweetAppItem;
  public GameObject _FollowItem;
  public GameObject _LikeItem;
  public GameObject _RateItem;
  public GameObject restorePurchases;

  /// <summary>
  /// Kept so items created later by OnProductList can take the current colors.
  /// </summary>
  private CColorScheme currentScheme;
  private bool openingTwitter;
  private bool openingFB;
	
  /// <summary>
  /// Set by OnApplicationPause and shared by both link coroutines to tell whether the native app
  /// opened.
  /// </summary>
  private bool leftApp;

  public CBaseScreen _FromScreen { get;set; }

  public override void OnResize()
    {
      _InfoLabel.transform.localPosition = _InfoLabel.transform.localPosition.WithY(-_GameLogic._GameScreenTransition + 40);
      _MenuLargeCollider.transform.localPosition = _MenuLargeCollider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
    }

  public override void Activate()
    {
      _GameLogic._InApps.UpdateProductList();
      Layout();
    }

  public void Layout()
    {
      // The video item shows only when the ad service reports a video available. Each other free
      // item hides once its done flag is set.
      _WatchVideoItem.SetActive(_GameLogic._AdColony.isAvailable());
      _LikeItem.SetActive(!_GameLogic._Player._LikeDone);
      _TweetAppItem.SetActive(!_GameLogic._Player._TweetAppDone);
      _FollowItem.SetActive(!_GameLogic._Player._FollowDone);
      _RateItem.SetActive(!_GameLogic._Player._RateDone);

      // On short screens (offset below 840) with every free item showing, the follow item is
      // dropped. If any item is already hidden, the rest are kept.
      if(_GameLogic._GameScreenTransition < 840 && AllItemsActive())
	{
	  _FollowItem.SetActive(false);
	}

      _FreeItemsGrid.Layout();
      _PaidItemsGrid.Layout();
    }

  /// <summary>
  /// Checks activeSelf of every item in _FreeShopItems; an empty list gives true.
  /// </summary>
  private bool AllItemsActive()
    {
      foreach(CShopItemGUI item in _FreeShopItems)
	{
	  if(!item.gameObject.activeSelf)
	    return false;
	}

      return true;
    }

  /// <summary>
  /// Starts on the paid grid with the coins checkbox checked, matching the state OnCoinsButton
  /// sets.
  /// </summary>
  void Start()
    {
      _FreeItemsGrid.gameObject.SetActive(false);
      _PaidItemsGrid.gameObject.SetActive(true);
      coinsCheckbox.SetChecked(true, true);
    }

  public override void OnBack()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic.FoldOutHorizontal(_FromScreen);
    }

  /// <summary>
  /// Only the checked event acts. Disabling the clicked checkbox's collider means the active tab
  /// cannot be tapped again, while the other tab's collider is re-enabled.
  /// </summary>
  public void OnFreeButton(bool isChecked)
    {
      CAudioManager.PlayMenuClick();
      if (isChecked)
	{
	  _FreeItemsGrid.gameObject.SetActive(true);
	  _PaidItemsGrid.gameObject.SetActive(false);
	  coinsCheckbox.SetChecked(false, true);
	  freeCheckbox.collider2D.enabled = false;
	  coinsCheckbox.collider2D.enabled = true;
	}
    }

  public void OnCoinsButton(bool isChecked)
    {
      CAudioManager.PlayMenuClick();
      if (isChecked)
	{
	  _PaidItemsGrid.gameObject.SetActive(true);
	  _FreeItemsGrid.gameObject.SetActive(false);
	  freeCheckbox.SetChecked(false, true);
	  freeCheckbox.collider2D.enabled = true;
	  coinsCheckbox.collider2D.enabled = false;
	}
    }

  override public void SetColorScheme(CColorScheme scheme)
    {
      base.SetColorScheme(scheme);

      _BackButton._NormalColor = scheme._Primary;
      _BackButton.UpdateState();
      freeCheckbox._CheckSprite.ChangeColor(scheme._Primary);
      coinsCheckbox._CheckSprite.ChangeColor(scheme._Primary);
      freeCheckboxLabel.color = scheme._Primary;
      coinsCheckboxLabel.color = scheme._Primary;

      foreach(CShopItemGUI item in _PaidShopItems)
	{
	  item._GetButton._NormalColor = scheme._Primary;
	  item._GetButton._PressColor = scheme._PressDown;
	  item._GetButton.UpdateState();
	}

      foreach(CShopItemGUI item in _FreeShopItems)
	{
	  item._GetButton._NormalColor = scheme._Primary;
	  item._GetButton._PressColor = scheme._PressDown;
	  item._GetButton.UpdateState();
	}

      currentScheme = scheme;
    }

  public void OnProductList(bool status)
    {
      if (status)
	{
	  // Old items are cleared first so that a repeated product reply does not duplicate the grid.
	  Clear(_PaidItemsGrid.transform, _PaidShopItems);

	  Debug.Log("Product list reported received.");
	  int index = 0;
	  // One item is made per value of the Products enum, in enum order; index counts them from
	  // zero.
	  foreach(CInApps.Products product in Enum.GetValues(typeof(CInApps.Products)))
	    {
	      IAPProduct p = _GameLogic._InApps.GetProduct(product);

	      Debug.Log(p.ToString() + "\n");

	      CShopItemGUI newItem = CUtils.InstantiateIndexedChild<CShopItemGUI>(_PaidItemsGrid.transform, _ItemPrefab, index, "Item");

	      newItem._Product = product;

	      if(!string.IsNullOrEmpty(p.title))
		{
		  // The coin amount is the first space-separated word of the title, so a title of "100
		  // Coins" gives 100. An empty title, or a first word that is not an integer, hides the
		  // buy button.
		  string[] coinsString = p.title.Split(' ');
		  int coins;

		  if (Int32.TryParse(coinsString[0], out coins))
		    {
		      newItem._Label.text = coinsString[0];
		      newItem._GetButton.gameObject.SetActive(true);
		    }
		  else
		    {
		      Debug.LogError("Product received with undefined coin amount in title!");
		      newItem._GetButton.gameObject.SetActive(false);
		    }
		}
	      else
		{
		  Debug.LogError("Product received with undefined coin amount in title!");
		  newItem._GetButton.gameObject.SetActive(false);
		}

	      newItem._Price.text = p.price;
	      newItem._Price.gameObject.SetActive(true);

	      // Every item except the first shows its info element.
	      if (index != 0)
		{
		  newItem._Info.gameObject.SetActive(true);
		}
	      else
		{
		  newItem._Info.gameObject.SetActive(false);
		}


	      _PaidShopItems.Add(newItem);
	      ++index;
	    }

	  _PaidItemsGrid.Layout();

	  // Items created here missed the last SetColorScheme call, so they are colored from the saved
	  // scheme. Before any scheme is set they keep the prefab colors.
	  if(currentScheme != null)
	    {
	      foreach(CShopItemGUI item in _PaidShopItems)
		{
		  item._GetButton._NormalColor = currentScheme._Primary;
		  item._GetButton._PressColor = currentScheme._PressDown;
		  item._GetButton.UpdateState();
		}
	    }
	}
      else
	{
	  Debug.LogWarning("Product list was not returned"); 
	}
    }

  /// <summary>
  /// A null product means the purchase was cancelled or failed. On success the coins are parsed
  /// from the title as in OnProductList. Any product other than Coins1 also sets the ad-free flag.
  /// </summary>
  public void OnPurchase(CInApps.Products? product)
    {
        if (product.HasValue)
	{
	  Debug.Log("Purchase of product confirmed: " + product);
	  IAPProduct p = _GameLogic._InApps.GetProduct(product.Value);
	  string[] coinsString = p.title.Split(' ');
	  int coins;

	  if (Int32.TryParse(coinsString[0], out coins))
	    {
	      if(!product.Equals(CInApps.Products.Coins1))
		{
		  _GameLogic._Player._AdFree = true;
		}
	      IncrementCoins(coins);
	    }
	  else
	    {
	      Debug.LogError("Product received with undefined coin amount in title!");
	    }

	  GA.API.Design.NewEvent("CoinsBought:" + product + ":" + _GameLogic._Player._Progress);
	}
      else
	{
	  Debug.LogWarning("Purchase cancelled or failed");
	}
    }
    
  public void OnGetCoins(CInApps.Products product)
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._InApps.Purchase(product);
    }

  public void OnWatchVideo()
    {
      CAudioManager.PlayMenuClick();
      CAudioManager.MuteMusic();
      // Removing before adding keeps a single subscription even when the button is tapped again.
      _GameLogic._AdColony._VideoResultEvent -= OnVideoResult;
      _GameLogic._AdColony._VideoResultEvent += OnVideoResult;
      _GameLogic._AdColony.PlayV4VCAd();
    }

   /// <summary>
   /// A null reward or a zero amount gives no coins. Either way the layout and music are restored
   /// and the handler unsubscribes.
   /// </summary>
   private void OnVideoResult(Reward reward)
    {
      if (reward != null && reward.Amount != 0)
	{
	  IncrementCoins(reward.Amount);
	}

      Layout();

      if(_GameLogic._Player._MusicEnabled)
	{
	  CAudioManager.EnableMusic();
	  CAudioManager.PlayMenuTrack();
	}

      _GameLogic._AdColony._VideoResultEvent -= OnVideoResult;
    }

  public void OnTweetApp()
    {
      ShareToTwitter("Can you guess bands, movies and celebrities from icons? Download mobile #IconicQuiz for free: http://www.quizapp.example");
      // The done flag and the 20 coins are set as soon as the tweet page is opened.
      _GameLogic._Player._TweetAppDone = true;
      IncrementCoins(20);
      Layout();
    }

  void OnApplicationPause()
    {
      leftApp = true;
    }

  public void OnTwitterFollow()
    {
      CAudioManager.PlayMenuClick();
      if(!openingTwitter)
	{
	  openingTwitter = true;
	  StartCoroutine(OpenTwitter());
	}
    }

  /// <summary>
  /// Same app-then-web pattern as OpenFacebookPage: try the native link, wait one second, and open
  /// the web page only if the app did not pause. The done flag and 30 coins follow either way.
  /// </summary>
  IEnumerator OpenTwitter()
    {
      leftApp = false;

      Application.OpenURL ("twitter:///user?screen_name=ExampleQuizApp");
      yield return new WaitForSeconds(1f);
      if(!leftApp)
	{
	  Application.OpenURL("https://twitter.com/intent/user?screen_name=ExampleQuizApp");
	}
      openingTwitter = false;
      _GameLogic._Player._FollowDone = true;
      IncrementCoins(30);
      Layout();
    }

  public void OnLikeUs()
    {
      CAudioManager.PlayMenuClick();
      if(!openingFB)
	{
	  openingFB = true;
	  StartCoroutine(OpenFacebookPage());
	}
    }

  IEnumerator OpenFacebookPage()
    {
      leftApp = false;

      Application.OpenURL("fb://profile/FACEBOOK_PAGE_ID");
      yield return new WaitForSeconds(1f);
      if(!leftApp)
	{
	  Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
	}
      openingFB = false;
      _GameLogic._Player._LikeDone = true;
      IncrementCoins(30);
      Layout();
    }

  public void OnRateApp()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._Etcetera.AskForReviewNow();
    }

  /// <summary>
  /// Rating adds 40 coins, and the handler removes itself from the RatedApp event.
  /// </summary>
  public void OnRated()
    {
      _GameLogic._Player._RateDone = true;
      IncrementCoins(40);
      Layout();
      _GameLogic._Etcetera.RatedApp -= OnRated;
    }

  /// <summary>
  /// Every coin gain saves the player and refreshes the game screen's coin display.
  /// </summary>
  private void IncrementCoins(int amount)
    {
      _GameLogic._Player._Coins += amount;
      _GameLogic.SavePlayer();
      _GameLogic._GameScreen.UpdateCoins();
    }

  /// <summary>
  /// Both the text and the language are URL-escaped into the query string.
  /// </summary>
  private void ShareToTwitter(string textToDisplay)
    {
      Application.OpenURL(TWITTER_ADDRESS + 
			  "?text=" + WWW.EscapeURL(textToDisplay) + 
			  "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }

  private void OnInviteFriends ()
    {
      _GameLogic._MenuScreen.OnFriends();
    }

}
