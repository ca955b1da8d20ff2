/*
 * Lists the player's invitable Facebook friends in a scrolling grid, lets them tick rows, sends
 * invites and pays coins out of the player's invite bank. Start clears the grid and, when logged
 * in, subscribes OnInvitableFriends before requesting the list; that handler builds one row per
 * friend sorted by name, then unsubscribes. OnInviteButton gathers the ticked tokens and
 * subscribes OnInviteFriends before calling InviteFriends, and a successful reply hides the
 * invited rows and redoes the layout. currentScheme keeps the last colour scheme so rows built
 * after SetColorScheme still get its colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CFriendsScreen : CBaseScreen, IContextScreen {
  public GameObject _GridBottom;
  
  public FUIButton _BackButton;
  public FUIButton _SelectAllButton;
  public FUIButton _InviteFriendsButton;
  
  public GameObject _FriendPrefab;
  
  public Camera _ScrollviewCamera;
  public CScrollview _Scrollview;
  public FUIEditorGrid _FriendGrid;
  public GameObject _Stop;
  
  public FUIButton _MenuLargeCollider;
  
  private CColorScheme currentScheme;
  /// <summary>
  /// Rows built by OnInvitableFriends; selection, inviting and recolouring all walk this list.
  /// </summary>
  private List<CFriendItemGUI> _FriendsList = new List<CFriendItemGUI>();
  /// <summary>
  /// Set when invites are sent and read in OnInviteFriends, since the result arrives later through
  /// the event.
  /// </summary>
  private int inviteCount;
  private List<String> inviteTokens;
  
  public CBaseScreen _FromScreen {
    get; set;
  }
  
  private void Start() {
    Clear(_FriendGrid.transform, _FriendsList);
    Layout();
    
    if(_GameLogic._Facebook.IsLoggedIn) {
      _GameLogic._Facebook.GetInvitableFriendsEvent += OnInvitableFriends;
      _GameLogic._Facebook.GetInvitableFriends();
    }
  }
  
  public override void OnResize() {
    base.OnResize();
    
    // Shorter screens pull the grid bottom up and shrink the scroll area. With a transition of
    // 600, the invite button lands at -0.5 * (660 + 600) = -630, and the camera call gets 480
    // instead of 560.
    if(_GameLogic._GameScreenTransition < 840f) {
      _InviteFriendsButton.transform.localPosition = _InviteFriendsButton.transform.localPosition.WithY(-0.5f * (660f + _GameLogic._GameScreenTransition));
      _GridBottom.transform.localPosition = _GridBottom.transform.localPosition.WithY(-660f);
      AdjustSizedScrollviewCamera(_ScrollviewCamera, 180f, 480f);
    }
    else {
      _InviteFriendsButton.transform.localPosition = _InviteFriendsButton.transform.localPosition.WithY(-810f);
      _GridBottom.transform.localPosition = _GridBottom.transform.localPosition.WithY(-740f);
      AdjustSizedScrollviewCamera(_ScrollviewCamera, 180f, 560f);
    }
    // The large collider follows the transition value exactly, with no branch.
    _MenuLargeCollider.transform.localPosition = _MenuLargeCollider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
  }
  
  private void OnInvitableFriends(List<CInvitableFriend> list) {
    Debug.Log("Received " + list.Count + " invitable friends.");
    
    if(list.Count > 0) {
      // Sorts the received list in place by name before any rows are built, so each row's index
      // follows that order.
      list.Sort(delegate(CInvitableFriend x, CInvitableFriend y) { return x.Name.CompareTo(y.Name); });
      for(int i = 0; i < list.Count; i++) {
        CFriendItemGUI friendItem = CUtils.InstantiateIndexedChild<CFriendItemGUI>(_FriendGrid.transform, _FriendPrefab, i, "Friend");
        friendItem._Name.text = list[i].Name;
        friendItem._Token = list[i].InviteToken;
        // Null until SetColorScheme has run; in that case rows keep the prefab colours until the
        // next scheme change.
        if(currentScheme != null) {
          friendItem._CheckBox._CheckSprite.ChangeColor(currentScheme._Primary);
          friendItem._Button._PressColor = currentScheme._Primary;
          friendItem._Button.UpdateState();
        }
        _FriendsList.Add(friendItem);
      }
        
      // Relayout happens only when rows were added; the unsubscribe below runs in both cases.
      Layout();
    }
    
    _GameLogic._Facebook.GetInvitableFriendsEvent -= OnInvitableFriends;
  }
  
  private void Layout() {
    Debug.Log("Layouting Friend Grid");
    _FriendGrid.Layout();
    AdjustScrollview(_Scrollview, _ScrollviewCamera, -_Stop.transform.localPosition.y);
  }
  
  public void OnSelectAll() {
    CAudioManager.PlayMenuClick();
    
    // The button's label text is the toggle state, so it must match this exact string to take the
    // select branch.
    if(_SelectAllButton._Label.text.Equals("SELECT ALL")) {
      foreach(CFriendItemGUI friendItem in _FriendsList) {
        // Hidden rows, such as friends already invited, are set unchecked rather than checked.
        friendItem._CheckBox.SetChecked(friendItem.gameObject.activeSelf);
      }
      _SelectAllButton._Label.text = "SELECT NONE";
    }
    else {
      foreach(CFriendItemGUI friendItem in _FriendsList) {
        friendItem._CheckBox.SetChecked(false);
      }
      _SelectAllButton._Label.text = "SELECT ALL";
    }
  }
  
  public void OnInviteButton() {
    CAudioManager.PlayMenuClick();
    
    // Built fresh on each press so the reply is matched only against this send.
    inviteTokens = new List<String>();
    foreach(CFriendItemGUI friendItem in _FriendsList) {
      if(friendItem._CheckBox._Checked) {
        inviteTokens.Add(friendItem._Token);
      }
    }
    
    inviteCount = inviteTokens.Count;
    
    // Removing before adding keeps at most one subscription from this screen when the button is
    // pressed again before a reply.
    _GameLogic._Facebook.InviteFriendsEvent -= OnInviteFriends;
    _GameLogic._Facebook.InviteFriendsEvent += OnInviteFriends;
    _GameLogic._Facebook.InviteFriends(inviteTokens);
  }
  
  private void OnInviteFriends(bool invited) {
    if(invited) {
      int coins = _GameLogic._Player._InviteBank;
      // Each invite takes 5 from the bank, and the bank is clamped to 0–50; the player gains
      // whatever the bank lost. With a bank of 50 and 3 invites, the bank becomes 35 and the
      // player gets 15 coins; with a bank of 10, the bank becomes 0 and the player gets 10.
      _GameLogic._Player._InviteBank = Mathf.Clamp(_GameLogic._Player._InviteBank - inviteCount * 5, 0, 50);
      _GameLogic._Player._Coins += coins - _GameLogic._Player._InviteBank;
      _GameLogic.SavePlayer();
      _GameLogic._GameScreen.UpdateCoins();
      
      foreach(CFriendItemGUI friendItem in _FriendsList) {
        // Invited items are hidden, not destroyed, so _FriendsList still holds them; Select All
        // ticks only the rows still shown.
        if(inviteTokens.Contains(friendItem._Token)) {
          friendItem._CheckBox.SetChecked(false);
          friendItem.gameObject.SetActive(false);
        }
      }
      
      Layout();
    }
    
    // Unsubscribed on success and failure alike; OnInviteButton subscribes again, once, on every press.
    _GameLogic._Facebook.InviteFriendsEvent -= OnInviteFriends;
  }
  
  public override void OnBack() {
    CAudioManager.PlayMenuClick();
    // Returns to whichever screen was stored in _FromScreen.
    _GameLogic.FoldOutHorizontal(_FromScreen);
  }
  
  public override void SetColorScheme(CColorScheme scheme) {
    base.SetColorScheme(scheme);
    
    _BackButton._NormalColor = scheme._Primary;
    _BackButton.UpdateState();
    
    _SelectAllButton._NormalColor = scheme._Primary;
    _SelectAllButton.UpdateState();
    
    _InviteFriendsButton._NormalColor = scheme._Primary;
    _InviteFriendsButton._PressColor = scheme._PressDown;
    _InviteFriendsButton.UpdateState();
    
    foreach(CFriendItemGUI friendItem in _FriendsList) {
      friendItem._Button._PressColor = scheme._Primary;
      friendItem._CheckBox._CheckSprite.ChangeColor(scheme._Primary);
      friendItem._Button.UpdateState();
    }
    
    // Stored only after the existing rows are recoloured, for rows that OnInvitableFriends creates
    // later.
    currentScheme = scheme;
  }
}
