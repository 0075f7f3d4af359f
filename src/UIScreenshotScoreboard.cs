/*
 * Fills a scoreboard from the last game result each time it is enabled: waves reached against the
 * maximum, monster kills, and a map number for hometown and whale worlds only. With no result it
 * deactivates itself instead.
 */
using UnityEngine;

public class UIScreenshotScoreboard : MonoBehaviour
{
	[SerializeField]
	private UILabel _waveLabel;
	[SerializeField]
	private UILabel _killCountLabel;
	[SerializeField]
	private UILabel _mapIdLabel;

	private void OnEnable()
	{
		var gameResult = EndingManager.lastGameResult;
		if (gameResult != null)
		{
			this.gameObject.SetActive(true);
			// The wave fraction is built before localizing, so 12 waves out of 30 fills the
			// placeholder with "12/30".
			_waveLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Ending, "Wave: {0}", string.Format("{0}/{1}", gameResult.waveCount, WaveManager.maxWaves));
			_killCountLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Ending, "Monster Kills: {0}", gameResult.killCount);
			if (WorldManager.currentWorldType == WorldType.Hometown ||
			    WorldManager.currentWorldType == WorldType.Whale)
			{
				_mapIdLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Map #{0}", gameResult.mapId);
			}
			else
			{
				_mapIdLabel.text = string.Empty;
			}
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
}
