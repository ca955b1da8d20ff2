/*
 * Wraps the Etcetera Android plugin for email, review prompts and alerts. OnEnable and OnDisable
 * attach and detach the plugin's alert and market events, which are forwarded as
 * AlertButtonClickedEvent and RatedApp. OpenEmailComposer fills in recipient, subject, body and an
 * optional attachment for each EmailType. The two review methods show the plugin's rating dialog,
 * either under the plugin's own timing or immediately.
 */
using UnityEngine;
using System;

/// <summary>
/// Etcetera (email, rating, sharing).
/// </summary>
public class CEtcetera : CInteractionBase {

    public event Action<string> AlertButtonClickedEvent;
    public event Action<string> ImagePickerChoseImageEvent;
    public event Action EmailComposerEvent;
    public event Action DismissingViewControllerEvent;
    public event Action RatedApp;

    public TextAsset _ShareImageIOS;
    public Texture2D _ShareImageAndroid;

    public enum EmailType { Support, Suggest, Share }

    private void OnEnable() {
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
        EtceteraAndroidManager.askForReviewWillOpenMarketEvent += openingMarket;
	}
    
    private void OnDisable() {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
        EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= openingMarket;
	}

    /// <summary>
    /// Opens email composer for different types of emails.
    /// </summary>
    /// <param name="type">Type.</param>
    public void OpenEmailComposer( EmailType type ) {
        if(type == EmailType.Support) {
            EtceteraAndroid.showEmailComposer( "support@midarel.example", "Help me with Iconic", string.Empty, true );
        } else if(type == EmailType.Suggest) {
            EtceteraAndroid.showEmailComposer( "support@midarel.example", "Iconic idea for a puzzle", "Hey guys, I have this cool idea for a new puzzle for Iconic quiz: <br />", true );
        } else if(type == EmailType.Share) {
            // The share image is written to the persistent data path, replacing any earlier file
            // of that name, because the composer is given a file path to attach.
            string pngPath = Application.persistentDataPath + "/ShareImage.png";
            System.IO.File.WriteAllBytes( pngPath, _ShareImageAndroid.EncodeToPNG() );
            EtceteraAndroid.showEmailComposer( null, "Guess this celebrity", "Hi, can you guess this celebrity from the icon attached? Let me know your guess! You can download Iconic quiz for free at download.example/quiz.", true, pngPath );
        }
    }
    
    /// <summary>
    /// Asks for review.
    /// </summary>
    public void AskForReview() {
        EtceteraAndroid.askForReview( 3, 24, 24, "Rate Iconic", "Thanks for playing our game. If you’re having fun, please rate Iconic in the Google Play Store and earn 40 coins in return. Your folks at Brightleaf.", false );
    }

    /// <summary>
    /// Asks for review immediately.
    /// </summary>
    public void AskForReviewNow() {
        // Resets the plugin's ask-for-review state before the immediate prompt.
        EtceteraAndroid.resetAskForReview();
        EtceteraAndroid.askForReviewNow( "Rate Iconic", "Thanks for playing our game. If you’re having fun, please rate Iconic in the Google Play Store. Your folks at Brightleaf.", false );
    }
    
    private void alertButtonClicked( string text ) {
        Debug.Log( "Etcetera: Alert button clicked: " + text );
        // Passes on the button text so listeners can tell which alert button was pressed.
        if(AlertButtonClickedEvent != null) AlertButtonClickedEvent( text );
    }
    
    private void openingMarket() {
        // Forwards the plugin's will-open-market event from the review dialog, and does nothing
        // when no listener is attached.
        if(RatedApp != null) RatedApp();
    }
}
