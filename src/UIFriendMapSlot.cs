/*
 * Fills a habitat slot with its name, its last map number and the stars earned across its maps,
 * out of three per map.
 */
using UnityEngine;

using CalriRio;

public class UIFriendMapSlot : UISlot
{
	[SerializeField]
	UILabel _mapLabel;

	[SerializeField]
	UILabel _levelLabel;

	[SerializeField]
	UILabel _starCountLabel;

	public void Set(int index)
    {
		int mapsPerSlot = HometownWorldController.CHANGE_HABITAT_MAP_COUNT;
		_levelLabel.text = ((index + 1) * mapsPerSlot).ToString();
		_mapLabel.text = HometownWorldController.GetHabitatName(index);

		int starCount = 0;

		// Example with 10 maps per slot: index 1 sums maps 11 to 20 and shows level 20.
		for (int id = index * mapsPerSlot + 1, lastId = (index + 1) * mapsPerSlot; id <= lastId; ++id)
		{
			starCount += HometownManager.GetStarCount(id);
		}
			
		_starCountLabel.text = string.Format("{0}/{1}", starCount, mapsPerSlot * 3);
            

	}
}
