/*
 * Reads one row of consumable definitions from a string array into typed properties, including up
 * to three shop offers, and loads the matching prefab and icon from Resources on first access. The
 * numeric id doubles as the ConsumableType value, which lets other code look up an item by either
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalriRio;

public class ConsumableData : Data {
	public enum ActivationType {
		Instant,
		Selection
	}

	private GameObject _prefab;
	private Texture _texture;

	public string name { get; private set; }
	public float cooldown { get; private set; }
	public ActivationType activationType { get; private set; }
	public List<ShopData> shopDataList { get; private set; }

	public ConsumableType consumableType { get; private set; }

	/// <summary>
	/// Loaded lazily from "Spells/&lt;name&gt;" and cached, so this needs the name already set by
	/// FeedData; a failed load stays null and is retried on the next access.
	/// </summary>
	public GameObject prefab {
		get {
			if (_prefab == null) {
				_prefab = Resources.Load<GameObject>("Spells/" + this.name);
			}
			return _prefab;
		}
	}

	public Texture texture {
		get {
			if (_texture == null) {
				_texture = Resources.Load<Texture>("Sprites/Icons/" + this.name);
			}
			return _texture;
		}
	}

	/// <summary>
	/// Expected column order is id, name, cooldown, activation type, then three groups of (currency
	/// item type, price, amount). Any parse error or a row that is too short is caught, logged and
	/// reported as false, but fields set before the error keep their values.
	/// </summary>
	public override bool FeedData(string[] data) {
		try {
			int i = 0;
			this.id = DataUtils.GetInt(data[i++]);
			this.name = data[i++];
			this.cooldown = DataUtils.GetFloat(data[i++]);
			this.activationType = EnumUtils.Parse<ActivationType>(data[i++], true);

			// The id is cast straight to the enum, so a row with id 2 becomes ConsumableType value
			// 2.
			this.consumableType = (ConsumableType)this.id;

			this.shopDataList = new List<ShopData>();
			for (int j = 0; j < 3; j++) {
				// A group whose first column is not an ItemType name is skipped whole. Its three
				// columns are still stepped over, so later groups stay aligned.
				if (EnumUtils.IsDefined<ItemType>(data[i])) {
					ItemType itemType = EnumUtils.Parse<ItemType>(data[i++], true);
					float price = DataUtils.GetFloat(data[i++]);
					var currency = new CurrencyItem(itemType, price);
					int consumableId = this.id;
					// An empty or unparsable amount falls back to 0 through the second argument.
					int amount = DataUtils.GetInt(data[i++], 0);
					var shopData = new ShopData();
					shopData.FeedData(this.name, ItemType.Consumable, currency, consumableId, amount);
					this.shopDataList.Add(shopData);
				} else {
					i += 3;
				}
			}

			return true;
		} catch (Exception e) {
			Debug.LogWarningFormat("{0}:FeedData - Error={1}", this.GetType(), e);
			return false;
		}
	}

	public override string ToString() {
		return string.Format(
			"[ConsumableData: id={0}, name={1}, cooldown={2}, activationType={3}, shopList={4}, consumableType={5}]",
			this.id, this.name, this.cooldown, this.activationType,
			StringUtils.ListToString(this.shopDataList), this.consumableType);
	}
}
