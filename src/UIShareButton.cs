/*
 * Share button that posts a screenshot with a localized message, link and tags through
 * ShareManager, and grants a currency reward at most once per calendar day. When no screenshot
 * exists, it takes a fullscreen capture first and posts from that capture's callback. The last
 * reward time is kept in PlayerPrefs, and the reward indicator is refreshed on enable and hidden
 * after a reward.
 */
using UnityEngine;
using CalriRio;

public class UIShareButton : UIBase
{
	protected const string PREF_LAST_REWARDED_DATE_TIME = "ShareLastRewardedDateTime";

	[SerializeField]
	protected GameObject _screenshotPreviewGO;

	[SerializeField]
	protected GameObject _rewardGO;

        [SerializeField]
	protected int _rewardAmount;

	[SerializeField]
	protected bool _completed;

     	[SerializeField]
	protected ItemType _rewardItemType = ItemType.Coin;

	[SerializeField]
	protected string _shareLink = "http://games.example/3dtd/dl";

	protected bool _hasReward
	{
		get
		{
			// A reward is open when the amount is positive and either no time is stored or the
			// stored time falls on an earlier calendar day. For example, a reward at 23:50 and a
			// check at 00:05 the next day returns true.
			if(_rewardAmount>0)
			{
				if(!PlayerPrefs.HasKey(PREF_LAST_REWARDED_DATE_TIME))
					return true;
				else
				{
					System.DateTime pastTime = DateTimeUtils.GetPastPlayerPrefs(PREF_LAST_REWARDED_DATE_TIME, default(System.DateTime));
					System.DateTime pastDate = pastTime.Date;
					System.DateTime now  = DateTimeUtils.Now();
					System.DateTime today = now.Date;

					return pastDate<today;
				}
			}

				return false;
		}
	}

	protected string _title
	{
		get
		{
			return LocalizeUtils.Localize(Application.productName);
		}
	}

	protected string _context
	{
		get
		{
			string shareValue = "I completed {0} in 3DTD: Chicka Invasion!";

			// The completed text is the default, and an incomplete map switches to the invitation
			// text.
			if(!_completed)
			{
				shareValue = "I'm playing {0} in 3DTD: Chicka Invasion, join me here!";
			}

			string mapName = string.Empty;

			// Hometown maps show only the map number, while other worlds prefix the localized
			// world name, so world W with map 3 fills "{0} Map #{1}" as "W Map #3".
			if(WorldManager.currentWorldType == WorldType.Hometown)
			{
				mapName = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Map #{0}", WorldManager.currentMapId);
			}
			else
			{
				mapName = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "{0} Map #{1}", LocalizeUtils.Localize(TermCategory.World, WorldManager.currentWorldType), WorldManager.currentMapId);
			}

			string shareContext = LocalizeUtils.LocalizeFormat(TermCategory.Social, shareValue, mapName);

			return shareContext;
		}
	}

	protected string _tag
	{
	    get
	    {
		    string shareTags =  LocalizeUtils.Localize(TermCategory.Social, "Share Tags");

		    return shareTags;
	    }
	}

    protected virtual void OnEnable()
    {
        ToggleReward(_hasReward);
            
        bool hasScreenshot = ScreenshotCamera.screenshotTaken;

    		if(_screenshotPreviewGO!=null)
    		{

            		// An existing screenshot is taken again before the preview shows, and the
            		// preview stays hidden when no screenshot exists.
            		if (hasScreenshot)
            		{
            		    ScreenshotCamera.TakeScreenshot(true, true);
            		}
            
            		_screenshotPreviewGO.SetActive(hasScreenshot);
    		}
    }
        
    public void OnClick()
    {
        if (ScreenshotCamera.screenshotTaken)
        {
            PostImage();
        }
        else
        {
            Debug.Log("UIShareButton:Onclick - No screenshotTaken, fallback to fullscrreen shot share.");
            // The captured texture is not used here, because PostImage passes
            // ScreenshotManager.filePath to ShareManager.
            ScreenshotManager.CaptureFullscreen((Texture2D tex) => {

                PostImage();

            });
        }
    }

    public void PostImageShare()
    {
        PostImage();
    }

    protected virtual void PostImage()
    {

        // No cancel callback is given. ShareManager invokes the completion shortly after launching
        // the intent, so the reward path follows every launched share.
        ShareManager.Share(ScreenshotManager.filePath,
                            _title,
                            _context,
                            _shareLink,
                            _tag,
                            OnPostImageComplete);
    }

    protected virtual void SimulatePostImageComplete()
    {
        Debug.Log("UIShareButton:SimulatePostImageComplete - Simulate post complete callback in Editor, in device this is only called when post success.");
        OnPostImageComplete();
    }

    protected virtual void OnPostImageComplete()
    {
        // Rechecking here stops a second grant on the same day. Saving the current time closes the
        // reward until the next calendar day.
        if(_hasReward)
        {
            CurrencyItem rewardItem = new CurrencyItem(_rewardItemType, _rewardAmount);
            CurrencyManager.AddCurrency(new CurrencyItem(_rewardItemType, _rewardAmount));
            DateTimeUtils.SetPlayerPrefsToNow(PREF_LAST_REWARDED_DATE_TIME);
            ToggleReward(false);

            Message msg = new Message()
            {
                format = MessageFormat.Reward,
                title = LocalizeUtils.Localize(TermCategory.Social, "Share Succeed"),
                content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", rewardItem.amountFullString),
            };

            msg.Show();
        }
    }

    void ToggleReward(bool hasReward)
    {
        if (_rewardGO != null)
        {
            _rewardGO.SetActive(hasReward);
        }
    }
}
