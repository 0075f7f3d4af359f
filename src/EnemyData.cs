/*
 * Holds one enemy row parsed from string columns, plus an icon that is loaded on demand. FeedData
 * reads the columns in a fixed order with a running index, so each field depends on its position,
 * and any parse failure or short row is caught, logged and reported as false. The habitat columns
 * fill an optional filter that CheckHabitat consults, where an empty list stands for every
 * habitat. The icon is loaded from Resources on first access and cached until UnloadIconTexture
 * drops the reference.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CalriRio;

/// <summary>
/// Enemy data.
/// </summary>
public class EnemyData : Data
{
	/// <summary>
	/// Resources subfolder prefix; iconName is appended to it to form the load path.
	/// </summary>
	public const string DIR_RESOURCES_TEXTURES = "Sprites/Enemy/";

	private Texture2D _iconTexture;

	public EnemyData() { }

	public string name { get; private set; }
	public string iconName { get; private set; }
	public string prefabName { get; private set; }
	public EnemyType type { get; private set; }
	public List<Habitat> habitatList = new List<Habitat>();
	public bool inEndless{ get; private set; }
	public int level { get; private set; }
	public int maxHP { get; private set; }
	public int attackPower { get; private set; }
	public float attackRate { get; private set; }
	public float moveSeconds { get; private set; }
	public float spawnRate { get; private set; }
	public int goldDrop { get; private set; }
	public bool ignoreTooNearCheck { get; private set; }
	public bool visibleInAlmanc { get; private set; }
	public string feature { get; private set; }
	public string description { get; private set; }

	public Texture2D iconTexture
	{
		get
		{
			// Loads only on first access or after UnloadIconTexture; if the load finds nothing the
			// field stays null and the load is tried again on the next access.
			if(_iconTexture == null)
			{
				_iconTexture = Resources.Load<Texture2D>(DIR_RESOURCES_TEXTURES + iconName);
			}
			return _iconTexture;
		}
	}

	public override bool FeedData(string[] data)
	{
		try
		{
			// -1. id
			int index = 0;

			// 0. Name
			id = DataUtils.GetInt(data[index++]);
			name = data[index++];

			// 1. Icon
			iconName = data[index++];

			// 2. Prefab
			prefabName = data[index++];

			// 3. Type
			type = EnumUtils.Parse<EnemyType>(data[index++]);

			// 4. Habitat(1), Habitat(2), Habitat(3)
			for(int i = index + 3; index < i; index++)
			{
				// The loop consumes exactly three columns: i is fixed at index + 3 while index
				// advances each pass, so afterwards index points past the third habitat column
				// even when some are blank.
				string habitatString = data[index];
				// Blank or unrecognized habitat names are skipped rather than failing the row, and
				// a repeated habitat is stored once.
				if(EnumUtils.IsDefined<Habitat>(habitatString))
				{
					Habitat habitat = EnumUtils.Parse<Habitat>(habitatString);
					if(!habitatList.Contains(habitat)) habitatList.Add(habitat);
				}
			}

			// 8. In Endless
			inEndless = DataUtils.GetBool(data[index++]);

			// 9. Level
			level = DataUtils.GetInt(data[index++]);

			// 10. Max HP
			maxHP = DataUtils.GetInt(data[index++]);

			// 11. Attack Power
			attackPower = DataUtils.GetInt(data[index++]);

			// 12. Attack Rate
			attackRate = DataUtils.GetFloat(data[index++]);

			// 13. Move Seconds
			moveSeconds = DataUtils.GetFloat(data[index++]);

			// 14. Spawn Rate
			spawnRate = DataUtils.GetFloat(data[index++]);

			// 15. Gold Drop
			goldDrop = DataUtils.GetInt(data[index++]);

			// 16. Ignore Too Near Check
			ignoreTooNearCheck = DataUtils.GetBool(data[index++]);

            // 17. Visible In Almanc
            visibleInAlmanc = DataUtils.GetBool(data[index++]);

            // 18. Feature
			feature = data[index++];

            // 19. Description
			description = data[index++];

			return true;
		}
		catch(Exception e)
		{
			// Any exception, including an out-of-range index from a short row, ends up here;
			// fields assigned before the failure keep their new values.
			Debug.LogWarningFormat("{0}:FeedData - Error={1}", GetType(), e);
			return false;
		}
	}

	public bool CheckHabitat(Habitat habitat)
	{
		// An enemy with no habitats counts as living everywhere, so it passes every habitat check.
		if(habitatList == null || habitatList.Count <= 0) return true;

		return habitatList.Contains(habitat);
	}

	public void UnloadIconTexture()
	{
		// Only drops the cached reference; the next iconTexture read loads the texture again.
		_iconTexture = null;
	}

	public override string ToString()
	{
        return string.Format("[EnemyData: id={0}, name={1}, type={2}, habitatList={3}, inEndless={4}, level={5}, maxHP={6}, attackPower={7}, attackRate={8}, moveSeconds={9}, spawnRate={10}, coinDrop={11}, ignoreTooNearCheck={12}, visibleInAlmanc={13}]",
	                     id, name, type, StringUtils.ListToString(habitatList), inEndless, level, maxHP, attackPower, attackRate, moveSeconds, spawnRate, goldDrop, ignoreTooNearCheck, visibleInAlmanc);
	}
}
