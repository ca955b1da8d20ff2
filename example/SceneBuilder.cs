/*
 * Builds the whole object hierarchy the game scripts expect and fills their public fields, then
 * hands back the game logic component. Small helpers each make one object with its components at a
 * local position under a parent, in game units. Build makes the audio manager, the camera, an
 * inactive prefab root, the fold animator, eight screens and the logic object, in that order. Only
 * the game screen starts active. Driver.Start calls Build before EngineHost.Load, and Build itself
 * only creates and wires objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the engine would load it from the scene file: the objects,
/// their components and every inspector field the scripts read. The units are those of the game: 640
/// wide, the origin at the top left, y going down.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent; a null parent
	/// makes a root object. An inactive object hides its whole subtree, and Driver's Tap and Show
	/// skip anything not active in the hierarchy.
	/// </summary>
	private static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	private static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The active flag lets a label start hidden, as the notify form's messages do.
	/// </summary>
	private static TextMesh Text(string name, Transform parent, float x, float y, string text, bool active = true)
	{
		TextMesh mesh = Add<TextMesh>(Obj(name, parent, x, y, active));
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// The renderer and the sprite of type T go on the same object. Build passes Color.white for
	/// every sprite it makes.
	/// </summary>
	private static T Sprite<T>(GameObject go, Color color) where T : FUISpriteBase
	{
		Add<MeshRenderer>(go);
		T sprite = Add<T>(go);
		sprite._Color = color;
		return sprite;
	}

	/// <summary>
	/// Driver.Tap only touches objects with an enabled Collider2D, so an object built without one
	/// can never receive a tap.
	/// </summary>
	private static BoxCollider2D Collider(GameObject go, float width, float height)
	{
		BoxCollider2D box = Add<BoxCollider2D>(go);
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// A touchable button (or checkbox) with a sprite and, when given, a label; it sends message to target.
	/// </summary>
	private static T Button<T>(string name, Transform parent, float x, float y, GameObject target, string message, string label = null) where T : FUIButton
	{
		GameObject go = Obj(name, parent, x, y);
		// Every button gets a 120 by 80 box.
		Collider(go, 120, 80);
		FUISprite sprite = Sprite<FUISprite>(go, Color.white);
		T button = Add<T>(go);
		button._Sprite = sprite;
		button._Target = target;
		button._Message = message;
		// Without a label, Driver.Show falls back to the first TextMesh among the button's
		// children, or prints the button's name alone.
		if(label != null)
		{
			button._Label = Text("Label", go.transform, 0, 0, label);
		}
		return button;
	}

	private static FUIButton Button(string name, Transform parent, float x, float y, GameObject target, string message, string label = null)
	{
		return Button<FUIButton>(name, parent, x, y, target, message, label);
	}

	private static FUICheckbox Checkbox(string name, Transform parent, float x, float y, GameObject target, string message, bool isChecked)
	{
		// The checkbox is built without a label. Callers such as the shop tabs attach one
		// afterwards.
		FUICheckbox box = Button<FUICheckbox>(name, parent, x, y, target, message);
		// The Check child is active only when isChecked is true, so the tick's visibility matches
		// _Checked from the start.
		box._CheckSprite = Sprite<FUISprite>(Obj("Check", box.transform, 0, 0, isChecked), Color.white);
		box._Checked = isChecked;
		return box;
	}

	/// <summary>
	/// For example, the letter rows use 10 columns of 60 by 80 cells, and the menu uses one column
	/// with 120 per row.
	/// </summary>
	private static FUIEditorGrid Grid(string name, Transform parent, float x, float y, int columns, float cellWidth, float cellHeight)
	{
		FUIEditorGrid grid = Add<FUIEditorGrid>(Obj(name, parent, x, y));
		grid._Columns = columns;
		grid._CellWidth = cellWidth;
		grid._CellHeight = cellHeight;
		return grid;
	}

	private static T NewScreen<T>(string name, Transform parent, bool active) where T : CBaseScreen
	{
		return Add<T>(Obj(name, parent, 0, 0, active));
	}

	/// <summary>
	/// The wide collider over the folded game screen; a touch there folds the game screen back.
	/// </summary>
	private static FUIButton MenuLargeCollider(CBaseScreen screen, CGameScreen game)
	{
		// At x 320 with width 640, the box spans the full screen width and is 256 tall. With no
		// label or text child, Show lists it as a bare "[MenuLargeCollider]".
		FUIButton button = Add<FUIButton>(Obj("MenuLargeCollider", screen.transform, 320, 0));
		Collider(button.gameObject, 640, 256);
		button._Target = game.gameObject;
		button._Message = "OnMenu";
		return button;
	}

	private static CColorScheme Scheme(CGameLogic.EColorSchemeType type, Color primary)
	{
		CColorScheme scheme = new CColorScheme();
		scheme._Type = type;
		scheme._Primary = primary;
		// Lerp also blends alpha, which stays 1. For the Music primary (0.91, 0.33, 0.31),
		// PressDown is 70% of it, about (0.637, 0.231, 0.217). Icon moves 60% toward white, about
		// (0.964, 0.732, 0.724).
		scheme._PressDown = Color.Lerp(primary, Color.black, 0.3f);
		scheme._Icon = Color.Lerp(primary, Color.white, 0.6f);
		return scheme;
	}

	private static AudioClip Clip(string name)
	{
		// An empty clip that only carries a name.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	private static CShopItemGUI ShopItem(string name, Transform parent, GameObject target, string message, string label, string info)
	{
		CShopItemGUI item = Add<CShopItemGUI>(Obj(name, parent));
		item._Label = Text("Coins", item.transform, 40, 0, label);
		item._Price = Text("Price", item.transform, 300, 0, "");
		item._Info = Text("Info", item.transform, 40, -40, info);
		// With a null target the Get button messages its own item. The prefab relies on this, so
		// each copy handles OnGetPress on its own CShopItemGUI.
		item._GetButton = Button("Get", item.transform, 520, 0, target != null ? target : item.gameObject, message, "GET");
		return item;
	}

	public static CGameLogic Build()
	{
		Add<SceneLoader>(Obj("SceneLoader", null));

		CAudioManager audio = Add<CAudioManager>(Obj("AudioManager", null));
		// The first AudioSource becomes the effects source and the second the music source, so
		// muting music leaves effects playing.
		audio._Effects = Add<AudioSource>(audio.gameObject);
		audio._Music = Add<AudioSource>(audio.gameObject);
		audio._MenuClick = Clip("MenuClick");
		audio._KeyTap = Clip("KeyTap");
		audio._LetterTap = Clip("LetterTap");
		audio._Wrong = Clip("Wrong");
		audio._Correct = Clip("Correct");
		audio._LevelWin = Clip("LevelWin");
		audio._FinalLevelWin = Clip("FinalLevelWin");
		audio._CoinEffect = Clip("CoinEffect");
		audio._Next = Clip("Next");
		audio._Cheat = Clip("Cheat");
		audio._MenuTrack = Clip("MenuTrack");

		// (320, -568) is half of 640 across and half of 1136 down, with y going down. It centres
		// the camera on the default screen size that Driver.Start uses.
		GameObject cameraObject = Obj("Main Camera", null, 320, -568);
		cameraObject.tag = "MainCamera";
		Add<Camera>(cameraObject);
		// Its _Listeners are filled at the end of Build, once the logic object exists.
		FUICamera fuiCamera = Add<FUICamera>(cameraObject);

		// Prefabs are assets: they sit under an inactive root, so only their copies come alive.
		Transform prefabs = Obj("Prefabs", null, 0, 0, false).transform;

		CGuessLetterGUI letter = Add<CGuessLetterGUI>(Obj("Letter", prefabs));
		// A 60 by 80 box, the same as a letter row's cell.
		Collider(letter.gameObject, 60, 80);
		letter._Dot = Obj("Dot", letter.transform);
		Sprite<FUISprite>(letter._Dot, Color.white);
		letter._Letter = Text("Char", letter.transform, 0, 0, ".");
		FUIButton letterButton = Add<FUIButton>(letter.gameObject);
		letterButton._Target = letter.gameObject;
		letterButton._Message = "OnLetterPress";
		// The label is the Char text, so Show prints the letter on the button's own line and does
		// not recurse into Char.
		letterButton._Label = letter._Letter;

		GameObject keyText = Obj("KeyText", prefabs);
		Add<TextMesh>(keyText);

		GameObject flight = Obj("FlightAnimator", prefabs);
		Add<CFlightAnimator>(flight);

		// A 150 by 150 box inside the thumbs grid's 160 by 160 cells. Focus starts hidden.
		CThumbItemGUI thumb = Add<CThumbItemGUI>(Obj("Thumb", prefabs));
		Collider(thumb.gameObject, 150, 150);
		thumb._Background = Sprite<FUISolidSprite>(thumb.gameObject, Color.white);
		thumb._Icon = Obj("Icon", thumb.transform);
		Add<MeshRenderer>(thumb._Icon);
		thumb._Focus = Obj("Focus", thumb.transform, 0, 0, false);
		FUIButton thumbButton = Add<FUIButton>(thumb.gameObject);
		thumbButton._Target = thumb.gameObject;
		thumbButton._Message = "OnThumbPress";

		CFriendItemGUI friend = Add<CFriendItemGUI>(Obj("Friend", prefabs));
		Collider(friend.gameObject, 600, 90);
		FUICheckbox friendBox = Add<FUICheckbox>(friend.gameObject);
		friendBox._Sprite = Sprite<FUISprite>(friend.gameObject, Color.white);
		// The Check child starts inactive, so a friend row starts without its tick showing.
		friendBox._CheckSprite = Sprite<FUISprite>(Obj("Check", friend.transform, 560, 0, false), Color.white);
		friendBox._Target = friend.gameObject;
		friendBox._Message = "OnCheckedChange";
		// One checkbox serves as both the row's check box and its button. Its label is the Name
		// text, so Show prints the friend's name beside the checked state.
		friend._CheckBox = friendBox;
		friend._Button = friendBox;
		friend._Name = Text("Name", friend.transform, 40, 0, "");
		friendBox._Label = friend._Name;

		CShopItemGUI shopItem = ShopItem("Item", prefabs, null, "OnGetPress", "", "NO ADS");

		// Centred like the camera, 2272 tall, twice the default screen height. While it is active,
		// Driver.Tap refuses every tap. CGameLogic and CChartboost are given this same object at
		// the end of Build.
		GameObject inputBlocker = Obj("InputBlocker", null, 320, -568, false);
		Collider(inputBlocker, 640, 2272);

		CFoldAnimator fold = Add<CFoldAnimator>(Obj("FoldAnimator", null));
		// The fold's renderer starts disabled.
		fold.renderer.enabled = false;
		fold._Anchor = EAnchor.TOP_LEFT;
		fold._FoldTime = 0.5f;
		fold._Width = 640;
		fold._Height = 880;
		fold._VerticalSqueeze = 0.8f;
		fold._HorizontalSqueeze = 0.8f;
		fold._StripeCount = 8;
		fold._Shadow = new Color(0.2f, 0.2f, 0.2f);
		// The ScreenTexture camera object starts inactive.
		GameObject screenTexture = Obj("ScreenTexture", null, 320, -568, false);
		Add<Camera>(screenTexture);
		fold._ScreenTexture = Add<CScreenTexture>(screenTexture);

		Transform screens = Obj("Screens", null).transform;
		// Only the game screen starts active, matching _CurrentScreen set on the logic further
		// down.
		CGameScreen game = NewScreen<CGameScreen>("GameScreen", screens, true);
		CMenuScreen menu = NewScreen<CMenuScreen>("MenuScreen", screens, false);
		CHintsScreen hints = NewScreen<CHintsScreen>("HintsScreen", screens, false);
		CInfoScreen info = NewScreen<CInfoScreen>("InfoScreen", screens, false);
		CShopScreen shop = NewScreen<CShopScreen>("ShopScreen", screens, false);
		CFriendsScreen friends = NewScreen<CFriendsScreen>("FriendsScreen", screens, false);
		CSettingsScreen settings = NewScreen<CSettingsScreen>("SettingsScreen", screens, false);
		CThumbsScreen thumbs = NewScreen<CThumbsScreen>("ThumbsScreen", screens, false);
		GameObject g = game.gameObject;
		Transform gt = game.transform;

		// Game screen
		game._LetterPrefab = letter.gameObject;
		game._KeyTextPrefab = keyText;
		game._FlightAnimatorPrefab = flight;
		game.background = Sprite<FUISolidSprite>(Obj("Background", gt), Color.white);
		// The game screen drags with VERTICAL_OUT and the menu with VERTICAL_IN.
		Add<CScreenDrag>(g)._FoldDirection = EFoldDirection.VERTICAL_OUT;
		game._FoldDrag = Obj("FoldDrag", gt);
		// The game screen's own blocker covers one 640 by 1136 screen. Driver.Tap checks it
		// alongside the global one.
		game._InputBlocker = Obj("InputBlocker", gt, 320, -568, false);
		Collider(game._InputBlocker, 640, 1136);

		Transform topBar = Obj("TopBar", gt, 0, -30).transform;
		// Built at the mirrored side: the game screen's Awake mirrors these four.
		game._ThumbsButton = Button("Thumbs", topBar, 600, 0, g, "OnThumbButton");
		game._Eye = Checkbox("Eye", topBar, 530, 0, g, "OnEye", false);
		game._Menu = Button("Menu", topBar, 40, 0, g, "OnMenu");
		// MenuBack shares Menu's position and message.
		game._MenuBack = Button("MenuBack", topBar, 40, 0, g, "OnMenu");
		game._CoinIndicator = Obj("CoinIndicator", topBar, 220, 0);
		game._CoinIcon = Obj("CoinIcon", game._CoinIndicator.transform);
		game._CoinsLabel = Text("Coins", game._CoinIndicator.transform, 30, 0, "");
		game._ProgressPanel = Obj("ProgressPanel", topBar, 330, 0);
		game._LevelIndicator = Obj("LevelIndicator", game._ProgressPanel.transform);
		game._Level = Text("Level", game._LevelIndicator.transform, 0, 0, "");
		game._ProgressBar = new FUISprite[10];
		for(int i = 0; i < 10; i++)
		{
			// Bar i sits at x 40 + 10i, so the ten bars run from 40 to 130.
			game._ProgressBar[i] = Sprite<FUISprite>(Obj("Bar " + i, game._ProgressPanel.transform, 40 + 10 * i, 0), Color.white);
		}

		game._IconLayout = Obj("IconLayout", gt);
		game._Icon = Obj("Icon", game._IconLayout.transform, 320, 0);
		Add<MeshFilter>(game._Icon);
		Add<MeshRenderer>(game._Icon);
		// A 320 by 320 plane, centred across the 640-wide screen.
		FUIPlane plane = Add<FUIPlane>(game._Icon);
		plane._Width = 320;
		plane._Height = 320;
		game._TypeLayout = Obj("TypeLayout", gt);
		game._TypeLabel = Text("Type", game._TypeLayout.transform, 320, 0, "");
		game._LettersLayout = Obj("LettersLayout", gt);
		game._LetterGridFirstRow = Grid("Row1", game._LettersLayout.transform, 50, 0, 10, 60, 80);
		// The second row sits one cell height (80) below the first.
		game._LetterGridSecondRow = Grid("Row2", game._LettersLayout.transform, 50, -80, 10, 60, 80);

		game._KeyboardPanel = Obj("Keyboard", gt, 0, -760);
		game._Keyboard = new CKeyboardLetterGUI[20];
		for(int i = 0; i < 20; i++)
		{
			// Key i goes in row i / 10 and column i % 10; for key 13 that is x 32 + 64 * 3 = 224,
			// y -80. The two-digit name gives "Key 03" and "Key 13" the same form.
			FUIButton key = Button(string.Format("Key {0:00}", i), game._KeyboardPanel.transform, 32 + 64 * (i % 10), -80 * (i / 10), null, "OnKeypress", "");
			// The target is set only after creation, since the key is its own target and does not
			// exist when Button is called.
			key._Target = key.gameObject;
			game._Keyboard[i] = Add<CKeyboardLetterGUI>(key.gameObject);
			game._Keyboard[i]._Index = i;
			// The keyboard component shares the button's label, which starts empty.
			game._Keyboard[i]._Label = key._Label;
		}

		game._BottomPanel = Obj("BottomPanel", gt, 0, -1000);
		game._AskFacebookButton = Button("AskFacebook", game._BottomPanel.transform, 160, 0, g, "OnAskFacebook", "ASK FRIENDS");
		game._AskFacebookLabel = game._AskFacebookButton._Label;
		game._UseHintButton = Button("UseHint", game._BottomPanel.transform, 480, 0, g, "OnHint", "USE HINT");
		game._UseHintLabel = game._UseHintButton._Label;

		// The next panel starts hidden at the keyboard's height, -760. Next and SeeAll share one
		// spot, as do PlusOne and PlusThirty.
		game._NextPanel = Obj("NextPanel", gt, 0, -760, false);
		game._NextButton = Button("Next", game._NextPanel.transform, 320, -120, g, "OnNext", "NEXT");
		game._SeeAllButton = Button("SeeAll", game._NextPanel.transform, 320, -120, g, "OnSeeAll", "SEE ALL");
		game._PlusCoin = Obj("PlusCoin", game._NextPanel.transform, 320, 0);
		game._PlusCoinSprite = Sprite<FUISprite>(game._PlusCoin, Color.white);
		game._PlusCoinColor = new Color(1, 0.85f, 0.2f);
		game._PlusCoinFlyColor = new Color(1, 0.95f, 0.6f);
		game._PlusOne = Text("PlusOne", game._NextPanel.transform, 380, 0, "+1").gameObject;
		game._PlusThirty = Text("PlusThirty", game._NextPanel.transform, 380, 0, "+30").gameObject;
		game._Info = Button("Info", game._NextPanel.transform, 320, -220, g, "OnInfo", "INFO");

		game._NotifyButton = Button("Notify", gt, 320, -700, g, "OnNotify", "NOTIFY ME");
		// Button always builds active, so the notify button is hidden afterwards.
		game._NotifyButton.gameObject.SetActive(false);
		CNotifyForm form = Add<CNotifyForm>(Obj("NotifyForm", gt, 0, -300, false));
		Transform ft = form.transform;
		form._InfoLabel = Text("InfoLabel", ft, 320, 0, "More levels are coming. Leave your e-mail and we will tell you.");
		form._ConfirmationLabel = Text("Confirmation", ft, 320, 0, "Thanks! We will let you know.");
		form._ErrorLabel = Text("ErrorLabel", ft, 320, -40, "Sorry, that did not work. Try again later.");
		form._WrongEmailLabel = Text("WrongEmail", ft, 320, -40, "That does not look like an e-mail address.");
		// A tap on the text box sends OnTextFocus to the form.
		form._TextBox = Add<FUITextbox>(Obj("TextBox", ft, 320, -120));
		Collider(form._TextBox.gameObject, 500, 80);
		form._TextBox._Label = Text("Label", form._TextBox.transform, 0, 0, "");
		form._TextBox._Target = form.gameObject;
		form._TextBox._Message = "OnTextFocus";
		form._NotifyButton = Button("Send", ft, 320, -240, form.gameObject, "OnNotify", "NOTIFY ME");
		form._SeeAllButton = Button("SeeAll", ft, 320, -340, form.gameObject, "OnDone", "SEE ALL");
		// Dismiss shares SeeAll's spot.
		form._DismissButton = Button("Dismiss", ft, 320, -340, form.gameObject, "OnDismiss", "NO THANKS");
		game._NotifyForm = form;

		// Menu screen
		Add<CScreenDrag>(menu.gameObject)._FoldDirection = EFoldDirection.VERTICAL_IN;
		// The five menu buttons are all built at the grid's origin.
		menu._MenuGrid = Grid("MenuGrid", menu.transform, 320, -120, 1, 0, 120);
		GameObject m = menu.gameObject;
		menu.menuItems = new FUIButton[]
		{
			Button("Shop", menu._MenuGrid.transform, 0, 0, m, "OnShop", "GET COINS"),
			Button("Friends", menu._MenuGrid.transform, 0, 0, m, "OnFriends", "INVITE FRIENDS"),
			Button("MoreApps", menu._MenuGrid.transform, 0, 0, m, "OnMoreApps", "MORE GAMES"),
			Button("Share", menu._MenuGrid.transform, 0, 0, m, "OnShareApp", "SHARE"),
			Button("Settings", menu._MenuGrid.transform, 0, 0, m, "OnSettings", "SETTINGS"),
		};
		menu._MoreAppsItem = menu.menuItems[2].gameObject;
		// The MoreApps item (index 2) starts hidden.
		menu._MoreAppsItem.SetActive(false);
		// Every screen but the game screen gets a MenuLargeCollider.
		menu._MenuLargeCollider = MenuLargeCollider(menu, game);

		// Hints screen
		GameObject h = hints.gameObject;
		hints._UseButtons = new List<FUIButton>
		{
			Button("Expose", hints.transform, 320, -150, h, "OnExpose", "SHOW FIRST AND LAST LETTER 15"),
			Button("RemoveLetters", hints.transform, 320, -300, h, "OnRemoveLetters", "REMOVE EXTRA LETTERS 15"),
			Button("Solve", hints.transform, 320, -450, h, "OnSolve", "SOLVE 30"),
		};
		hints._GetCoinsButton = Button("GetCoins", hints.transform, 320, -650, h, "OnGetCoins", "GET COINS");
		hints._MenuLargeCollider = MenuLargeCollider(hints, game);

		// Info screen
		info._Title = Text("Title", info.transform, 320, -80, "");
		info._Info = Add<FUILabel>(Obj("Text", info.transform, 40, -160));
		Add<TextMesh>(info._Info.gameObject).characterSize = 4;
		info._Divider = Obj("Divider", info.transform, 320, 0);
		info._LinkButton = Button("Wikipedia", info.transform, 320, 0, info.gameObject, "OnWikiButton", "WIKIPEDIA");
		info._iTunesButton = Button("Store", info.transform, 320, 0, info.gameObject, "OnITunesButton", "GET IT");
		info._MenuLargeCollider = MenuLargeCollider(info, game);

		// Shop screen
		GameObject s = shop.gameObject;
		shop._BackButton = Button("Back", shop.transform, 60, -60, s, "OnBack", "BACK");
		shop._InfoLabel = Text("InfoLabel", shop.transform, 320, 0, "Any pack but the smallest also removes ads.").gameObject;
		shop.coinsCheckbox = Checkbox("CoinsTab", shop.transform, 200, -150, s, "OnCoinsButton", false);
		// The chained assignment makes the shop's tab label and the checkbox's _Label the same
		// TextMesh.
		shop.coinsCheckboxLabel = shop.coinsCheckbox._Label = Text("Label", shop.coinsCheckbox.transform, 0, 0, "COINS");
		shop.freeCheckbox = Checkbox("FreeTab", shop.transform, 440, -150, s, "OnFreeButton", false);
		shop.freeCheckboxLabel = shop.freeCheckbox._Label = Text("Label", shop.freeCheckbox.transform, 0, 0, "FREE COINS");
		shop._PaidItemsGrid = Grid("PaidItems", shop.transform, 0, -250, 1, 0, 110);
		// The paid and free grids share one position.
		shop._FreeItemsGrid = Grid("FreeItems", shop.transform, 0, -250, 1, 0, 110);
		Transform free = shop._FreeItemsGrid.transform;
		shop._WatchVideoItem = ShopItem("Video", free, s, "OnWatchVideo", "WATCH A VIDEO", "").gameObject;
		shop._TweetAppItem = ShopItem("Tweet", free, s, "OnTweetApp", "TWEET ABOUT US", "+20").gameObject;
		shop._FollowItem = ShopItem("Follow", free, s, "OnTwitterFollow", "FOLLOW US", "+30").gameObject;
		shop._LikeItem = ShopItem("Like", free, s, "OnLikeUs", "LIKE US", "+30").gameObject;
		shop._RateItem = ShopItem("Rate", free, s, "OnRateApp", "RATE US", "+40").gameObject;
		// The invite item has no field of its own and is reached only through _FreeShopItems.
		GameObject invite = ShopItem("Invite", free, s, "OnInviteFriends", "INVITE FRIENDS", "+5 EACH").gameObject;
		shop._FreeShopItems = new List<CShopItemGUI>();
		foreach(GameObject item in new[] { shop._WatchVideoItem, shop._TweetAppItem, shop._FollowItem, shop._LikeItem, shop._RateItem, invite })
		{
			shop._FreeShopItems.Add(item.GetComponent<CShopItemGUI>());
		}
		shop._ItemPrefab = shopItem.gameObject;
		shop._MenuLargeCollider = MenuLargeCollider(shop, game);

		// Friends screen
		GameObject f = friends.gameObject;
		friends._BackButton = Button("Back", friends.transform, 60, -60, f, "OnBack", "BACK");
		friends._SelectAllButton = Button("SelectAll", friends.transform, 520, -120, f, "OnSelectAll", "SELECT ALL");
		friends._InviteFriendsButton = Button("Invite", friends.transform, 320, -810, f, "OnInviteButton", "INVITE");
		friends._GridBottom = Obj("GridBottom", friends.transform, 0, -740);
		// CBaseScreen.AdjustSizedScrollviewCamera treats a camera's parent as the top left of the
		// content it shows, here the band at y -180.
		GameObject band = Obj("ScrollBand", friends.transform, 0, -180);
		friends._ScrollviewCamera = Add<Camera>(Obj("ScrollviewCamera", band.transform));
		friends._Scrollview = Add<CScrollview>(Obj("Scrollview", band.transform));
		friends._FriendGrid = Grid("Grid", friends._Scrollview.transform, 0, 0, 1, 0, 100);
		friends._Stop = Obj("Stop", friends._FriendGrid.transform);
		friends._FriendPrefab = friend.gameObject;
		friends._MenuLargeCollider = MenuLargeCollider(friends, game);

		// Settings screen
		GameObject st = settings.gameObject;
		settings._BackButton = Button("Back", settings.transform, 60, -60, st, "OnBack", "BACK");
		settings._Info = Text("Info", settings.transform, 320, 0, "Made by a small studio.").gameObject;
		settings.SettingsButtons = new FUIButton[]
		{
			Button("SupportMail", settings.transform, 320, -400, st, "OnEmailSupport", "SUPPORT"),
			Button("SuggestMail", settings.transform, 320, -500, st, "OnEmailSuggest", "SUGGEST A PUZZLE"),
			Button("LikeUs", settings.transform, 320, -600, st, "OnLikeUs", "LIKE US"),
		};
		settings._LinkButton = Button("Link", settings.transform, 320, -700, st, "OnIconicLink", "OUR WEBSITE");
		settings._MusicSlide = Slide("MusicSlide", settings.transform, -180, st, "OnMusicSwitch");
		settings._FacebookSlide = Slide("FacebookSlide", settings.transform, -280, st, "OnFacebookSwitch");
		// These are the sliced sprites that Slide adds to each switch.
		settings.SlideSprites = new[] { settings._MusicSlide.GetComponent<FUISlicedSprite>(), settings._FacebookSlide.GetComponent<FUISlicedSprite>() };
		settings._MenuLargeCollider = MenuLargeCollider(settings, game);

		// Thumbs screen
		thumbs._ThumbPrefab = thumb.gameObject;
		thumbs._Scrollview = Add<CScrollview>(Obj("Scrollview", thumbs.transform));
		thumbs._ThumbsGrid = Grid("Grid", thumbs._Scrollview.transform, 80, -80, 4, 160, 160);

		// Game logic and the singletons it holds
		GameObject logic = Obj("GameLogic", null);
		CGameLogic gameLogic = Add<CGameLogic>(logic);
		// All eight screens are listed, the game screen first.
		gameLogic._Screens = new List<CBaseScreen> { game, menu, hints, info, shop, friends, settings, thumbs };
		gameLogic._GameScreen = game;
		gameLogic._MenuScreen = menu;
		gameLogic._HintsScreen = hints;
		gameLogic._InfoScreen = info;
		gameLogic._ShopScreen = shop;
		gameLogic._FriendsScreen = friends;
		gameLogic._SettingsScreen = settings;
		gameLogic._ThumbsScreen = thumbs;
		// This matches the one screen built active, and Driver.Show starts from it.
		gameLogic._CurrentScreen = game;
		gameLogic._InputBlocker = inputBlocker;
		gameLogic._FoldAnimator = fold;
		gameLogic._ColorSchemes = new List<CColorScheme>
		{
			Scheme(CGameLogic.EColorSchemeType.Music, new Color(0.91f, 0.33f, 0.31f)),
			Scheme(CGameLogic.EColorSchemeType.Movie, new Color(0.25f, 0.53f, 0.85f)),
			Scheme(CGameLogic.EColorSchemeType.People, new Color(0.22f, 0.7f, 0.58f)),
			Scheme(CGameLogic.EColorSchemeType.Final, new Color(0.2f, 0.2f, 0.2f)),
		};
		gameLogic._PlayerDAO = Add<CPlayerDAO>(logic);
		gameLogic._Etcetera = Add<CEtcetera>(logic);
		gameLogic._Etcetera._ShareImageAndroid = new Texture2D(256, 256);
		gameLogic._InApps = Add<CInApps>(logic);
		gameLogic._Chartboost = Add<CChartboost>(logic);
		gameLogic._Chartboost._InputBlocker = inputBlocker;
		gameLogic._BackendHelper = Add<CBackendHelper>(logic);
		string backend = Environment.GetEnvironmentVariable("BACKEND_URL");
		// An unset or empty variable falls back to the fixed default.
		gameLogic._BackendHelper._ServerUrl = string.IsNullOrEmpty(backend) ? "http://127.0.0.1:8080" : backend;
		gameLogic._AdColony = Add<CAdColony>(logic);
		gameLogic._PushNotifications = Add<CPushNotifications>(logic);
		gameLogic._Animator = Add<CGameAnimator>(logic);
		gameLogic._Facebook = Add<CFacebook>(logic);
		// The level data component lives on the logic object but is handed to the game screen.
		game._LevelData = Add<CLevelDAO>(logic);
		Add<CHiresAnimationGenerator>(logic)._ScreenShotMaker = Add<CScreenshotMaker>(logic);

		// The logic object and the fold animator's object are the camera's two listeners.
		fuiCamera._Listeners = new[] { logic, fold.gameObject };
		return gameLogic;
	}

	private static CSlideButton Slide(string name, Transform parent, float y, GameObject target, string message)
	{
		GameObject go = Obj(name, parent, 520, y);
		Collider(go, 120, 60);
		Sprite<FUISlicedSprite>(go, Color.white);
		CSlideButton slide = Add<CSlideButton>(go);
		// The knob starts at -20, the off position. Driver.Show reports a switch as "on" only when
		// the knob's localPosition equals _OnPosition, so both switches read "off" until moved.
		slide._Knob = Obj("Knob", go.transform, -20, 0).transform;
		slide._OffPosition = new Vector3(-20, 0, 0);
		slide._OnPosition = new Vector3(20, 0, 0);
		slide._Target = target;
		slide._Message = message;
		return slide;
	}
}
