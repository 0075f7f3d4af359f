/*
 * Holds the result of the finished game and drives the end-of-game flow. SetResult must run first,
 * because DoEnding, CheckEndingInterstitial and the result screen all read lastGameResult.
 * DoEnding grants rewards by world type, plays a sound, sets the EndGame state and updates deck
 * stats and the helper tracker. CheckEndingInterstitial then shows at most one follow-up popup or
 * ad.
 */
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public static class EndingManager {
    public static GameResult lastGameResult { get; private set; }
    public static bool isVideoRewardDealClicked { get; private set; }
    public static bool isDoubleRewardClicked { get; private set; }

    public static event UnityAction<GameResult> uiToggledEvent;
    public static event UnityAction<bool> endingPanelToggledEvent;
    public static event UnityAction<bool> endingPanelMaskToggledEvent;
    public static event UnityAction<bool> missionStatusChangedEvent;

    public static void SetResult(int mapId, int prevStarCount, int starCount, int waveCount, int killCount) {
        var world = WorldManager.currentWorldController.worldItem;

        var requiredStars = world.worldData.requiredStars;
        var isVictory = starCount >= requiredStars;
        // Dungeons ignore the world's required stars: a win there takes three stars.
        if (DungeonManager.isInDungeon) isVictory = starCount >= 3;

        // Building the result also updates the static loss streak, so every extra call counts as
        // one more game.
        lastGameResult = new GameResult(mapId, isVictory, prevStarCount, starCount, waveCount, killCount);
    }

    public static void DoEnding() {
        // Clearing both flags for each ending lets an interstitial show again, unless the player
        // takes a video or double reward on this screen.
        isVideoRewardDealClicked = false;
        isDoubleRewardClicked = false;

        switch (WorldManager.currentWorldType) {
            case WorldType.GoldRush:
                // Gold rush and endless end here, so they skip the sound, the EndGame state, the
                // deck stats and the tracker below.
                GameManager.PostEndGame();
                return;

            case WorldType.Endless:
                GameManager.PostEndGame();
                return;

            case WorldType.Dungeon:
                ShowUI();
                DungeonManager.SetDungeonComplete(lastGameResult.isVictory);
                RewardManager.GenerateMissionReward(lastGameResult);
                if (missionStatusChangedEvent != null) missionStatusChangedEvent(lastGameResult.isVictory);
                break;

            case WorldType.AR:
                ShowUI();
                RewardManager.GenerateARReward(lastGameResult);
                break;

            default:
                ShowUI();
                RewardManager.GenerateReward(lastGameResult);
                Player.OnEndGame(lastGameResult.isVictory);
                break;
        }

        if (lastGameResult.isVictory) SoundManager.PlaySFX("AUDIENCE_CHEERS");
        else SoundManager.PlaySFX("AUDIENCE_Bhoos_01_stereo");

        StateManager.Set(State.EndGame);
        CurrencyManager.ToggleUI();

        // Check set deck
        CardManager.SetDeckStats(lastGameResult);
        // Check tracker
        InGameHelperManager.UpdateTracker(lastGameResult);
    }

    static void ShowUI() {
        if (uiToggledEvent != null) {
            uiToggledEvent(lastGameResult);
        }
    }

    public static void CheckEndingInterstitial() {
        // Nothing is shown when there is no result, in dungeons, in gold rush, or on hometown maps
        // below the interstitial start map.
        if (lastGameResult == null || DungeonManager.isInDungeon || WorldManager.currentWorldType == WorldType.GoldRush || (WorldManager.currentWorldType == WorldType.Hometown && lastGameResult.mapId < Constants.INTERSTIAL_START_MAP_ID)) {
            return;
        }
        else {
            // Rate-us asks only after a win on map 12 or on maps 20, 30, 40 and up, and only while
            // a review may still be requested.
            var showEvaluateView = (lastGameResult.mapId == 12 || (lastGameResult.mapId >= 20 && lastGameResult.mapId % 10 == 0)) && lastGameResult.isVictory && EtceteraComboManager.shouldAskReview;
            var showHelperBallonPack = InGameHelperManager.didUseInGameHelp;
            // The pack offer appears on every second loss in a row, that is at streaks of 2, 4 and
            // 6.
            var showPack = PackManager.shouldShowPackNow && (GameResult.consecutiveLostCount > 0 && GameResult.consecutiveLostCount % 2 == 0);
            var showInterstitial = !AdsManager.removedAd && AdsManager.watchRewardedVideoLaterCount <= 0 && !isVideoRewardDealClicked && !isDoubleRewardClicked;

            // The chain shows at most one item, in this order: rate-us, then the balloon pack if
            // an in-game helper was used, then a pack, then an interstitial.
            if (showEvaluateView) UIAnnouncement.ShowRateUs(EtceteraComboManager.AskForReview);
            else if (showHelperBallonPack) PackManager.DoBalloonPack();
            else if (showPack) PackManager.CheckShowPack();
            else if (showInterstitial) AdsManager.ShowInterstitial();

            // Apart from the chain, wins on maps 15, 18, 21 and so on open the evaluate view
            // unless rate-us just appeared. For example, map 30 reaches this point when asking for
            // a review is off.
            if (!showEvaluateView && lastGameResult.isVictory && lastGameResult.mapId >= 15 && lastGameResult.mapId % 3 == 0) {
                EtceteraComboManager.ShowEvaluateView();
            }
        }
    }

    public static void SetVideoRewardDealClicked() {
        isVideoRewardDealClicked = true;
    }

    public static void SetDoubleRewardClicked() {
        isDoubleRewardClicked = true;
    }

    public static void ToggleEndingPanel(bool doShow = true) {
        if (endingPanelToggledEvent != null) {
            endingPanelToggledEvent(doShow);
        }
    }

    public static void ToggleEndingPanelMask(bool doShow = true) {
        if (endingPanelMaskToggledEvent != null) {
            endingPanelMaskToggledEvent(doShow);
        }
    }
}

public class GameResult {
    public int mapId { get; private set; }

    public bool isVictory { get; private set; }
    public int prevStarCount { get; private set; }
    public int starCount { get; private set; }
    public int waveCount { get; private set; }
    public int killCount { get; private set; }
    public static int consecutiveLostCount { get; private set; }

    public GameResult(int mapId, bool isVictory, int prevStarCount, int starCount, int waveCount, int killCount) {
        this.mapId = mapId;

        this.isVictory = isVictory;
        this.prevStarCount = prevStarCount;
        this.starCount = starCount;
        this.waveCount = waveCount;
        this.killCount = killCount;

        // The streak is shared by all results: a win resets it to 0 and each loss adds 1, so lose,
        // lose, win gives 1, 2, 0.
        GameResult.consecutiveLostCount = this.isVictory ? 0 : GameResult.consecutiveLostCount + 1;
    }

    public override string ToString() {
        return string.Format("[GameResult: mapId={0}, victory={1}, prevStarCount={2}, starCount={3}, waveCount={4}, killCount={5}, consecutiveLostCount={6}]", mapId, isVictory, prevStarCount, starCount, waveCount, killCount, GameResult.consecutiveLostCount);
    }
}
