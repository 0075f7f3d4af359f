/// <summary>
/// Holds the English text for alert boxes, buttons and shop messages as compile-time constants.
/// Most dialogs use a matching pair: a TITLE string and a CONTENT string, and connection errors
/// also come with a button label. MSG_QUIT_GAME_TITLE, MSG_BUY_TITLE, MSG_NOT_ENOUGH_TITLE and
/// MSG_RECEIVED_CONTENT hold a {0} placeholder that string.Format must fill. For example,
/// formatting MSG_BUY_TITLE with "Gems" gives "Buy Gems". Because these are const, their values are
/// copied into the code that uses them when that code compiles, so any assembly that references
/// them has to be rebuilt after a text change.
/// </summary>
public static class GlobalStrings 
{
	// Alert boxes

    public const string MSG_CONNECTION_ERROR_TITLE = "Connection Error";
    public const string MSG_CONNECTION_ERROR_CONTENT = "Unable to connect with the server. Check your network connection and try again.";
    public const string TXT_BUTTON_TRY_AGAIN = "Try again";

    public const string MSG_CONNECTION_LOST_TITLE = "Connection Lost";
    public const string MSG_CONNECTION_LOST_CONTENT = "Please try logging in again!";
    public const string TXT_BUTTON_RETRY_LOGIN = "Retry login";

    public const string MSG_CONNECTION_LOST_ANOTHER_DEVICE_CONTENT = "Another device is connecting to this game.";
    public const string TXT_BUTTON_RLOAD = "Reload";

    public const string MSG_MENU_LOCKED_TITLE = "Locked";
    public const string MSG_QUIT_GAME_TITLE = "Exit {0}?";
    public const string MSG_QUIT_GAME_CONTENT = "Are you sure you want to exit the game?";
    public const string MSG_LANGUAGE_SETTINGS_TITLE = "Language Settings";
    public const string MSG_LANGUAGE_SETTINGS_CONTENT = "Are you sure you want to change the language settings?";
    public const string MSG_NEW_UPDATE_TITLE = "Update is available!";
    public const string MSG_NEW_UPDATE_CONTENT = "Good news! A new version of the game is avilable.";
    public const string MSG_ASK_NOTIFICATION_TITLE = "Enable Notification?";
    public const string MSG_ASK_NOTIFICATION_CONTENT = "Our builders are working hard to build the new map. We can remind you when the map contstruction is completed.";
    public const string MSG_GAME_SAVE_WARNING_TITLE = "Game Progress";
    public const string MSG_GAME_SAVE_WARNING_CONTENT = "If you have previous game progress, it will be overwritten.";

    public const string MSG_LOGIN_FAILED_TITLE  = "Login Failed";

    public const string MSG_CHECK_INTERNET_CONTENT = "Please check your Internet connection and try again.";
    public const string MSG_ILLEGAL_COPY_TITLE = "Illegal Copy";
    public const string MSG_ILLEGAL_COPY_CONTENT = "This is an illegal game copy, please support us by downloading the official version from Google Play and enjoy the fastest and best update.";

    public const string MSG_BUY_TITLE = "Buy {0}";
    public const string MSG_NOT_ENOUGH_TITLE = "Not Enough {0}!";
    public const string MSG_BUY_DECK_SLOT_TITLE = "Deck Slot";
    public const string MSG_BUY_DECK_SLOT_CONTENT = "Buy extra deck slot?";
    public const string MSG_VIDEO_ADS_COMPLETE_TITLE = "Thanks For Watching";

    public const string MSG_PURCHASE_SUCCEED_TITLE = "Purchase Succeed";
    public const string MSG_RECEIVED_CONTENT = "Received {0}.";
    public const string MSG_PURCHASE_FAILED_TITLE = "Purchase Failed";
    public const string MSG_PURCHASE_FAILED_CONTENT = "Please try again later, or contact us for assistance.";
    public const string MSG_PURCHASE_SUCCEED_SUBSCRIBE_CONTENT = "Thank you for subscribing!";

    public const string TXT_FREE = "Free";
    public const string TXT_AD_NOT_AVAILABLE = "Ad Not Available";
}
