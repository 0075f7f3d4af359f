/*
 * Holds one gadget's static definition, built from a row of string fields, along with a lazily
 * loaded icon texture and a localized name. FeedData reads the fields in a fixed order using one
 * advancing index. It keeps up to three prerequisite types and up to three resource costs, and the
 * gadget type is the numeric id cast to the enum. Any parse error is caught, logged and returned
 * as false, so the row is reported as unusable.
 */
using CalriRio;
using System.Collections.Generic;
using System;
using UnityEngine;

public class GadgetData : Data {
    public string   name       { get; private set; }
    public string   prefabName { get; private set; }
    public int      column     { get; private set; }
    public int      row        { get; private set; }
    

    public List<GadgetType>     requirementList { get; private set; }
    public CurrencyItem         cost            { get; private set; }
    public List<ResourceItem>   resourceRequiredList{ get; private set; }
    public GadgetType           type            { get; private set; }
    public int                  maxLevel        { get; private set; }
    public float                effectAmount    { get; private set; }
    public string               description     { get; private set; }


    public string localizedName { get { return LocalizeUtils.Localize(TermCategory.Technology, name); } }

    private string _textureName;
    public Texture texture {
        get {
            // The loaded texture is cached. A failed load leaves the field null, so the next
            // access tries the load again and logs again.
            if (_texture == null) {
                _texture = Resources.Load<Texture>("Sprites/Icons/" + _textureName);
            }
            if(_texture == null) {
                Debug.Log("GadgetData:texture - Cannot find Sprites/Icons/" + _textureName);
            }
            return _texture;
        }
    }
    private Texture _texture;

	public override bool FeedData (string[] data) {
		try{

        // The column order is fixed: id, name, texture, prefab, column, row, three requirements,
        // cost type and amount, three resource pairs, max level, effect and description.
        var i = 0;
        this.id             = DataUtils.GetInt (data[i++]);
        this.name           = data[i++];
        this._textureName   = data[i++];
        this.prefabName     = data[i++];
        this.column         = DataUtils.GetInt (data[i++]);
        this.row            = DataUtils.GetInt (data[i++]);
        this.requirementList= new List<GadgetType>();
        // Three requirement columns are always consumed. Entries equal to None are dropped, so the
        // list holds zero to three types.
        for(var j = 0; j < 3; j++) {
            var requirement = (GadgetType)DataUtils.GetInt (data[i++]);
            if(requirement != GadgetType.None) {
                requirementList.Add(requirement);
            }
        }
        // The cost type name is parsed case-insensitively. An unknown name throws, and FeedData
        // then returns false.
        var costItemType    = (ItemType)Enum.Parse(typeof(ItemType), (data[i++]), true);
        var costItemAmount  = DataUtils.GetInt (data[i++]);
        this.cost           = new CurrencyItem(costItemType, costItemAmount);

        this.resourceRequiredList = new List<ResourceItem>();
        for(var j = 0; j < 3; j++) {
            // Each resource slot spans two columns, a name and an amount. An undefined name skips
            // both columns so the following slots stay aligned.
            if(!EnumUtils.IsDefined<ResourceType>((data[i]))) {
                i += 2;
                continue;
            }
            var rt      = EnumUtils.Parse<ResourceType>((data[i++]));
            var rd      = ResourceDatabase.GetData(rt);
            var amount  = DataUtils.GetInt (data[i++]);
            // By this point both columns are already consumed, so skipping a None type or one with
            // no database entry keeps alignment.
            if (rd == null || rt == ResourceType.None) {
                continue;
            }
            this.resourceRequiredList.Add(new ResourceItem(rd, amount));
        }
        // The type is the id itself, so each row's id must equal the numeric value of its
        // GadgetType.
        this.type           = (GadgetType)this.id;
        this.maxLevel       = DataUtils.GetInt (data[i++]);
        this.effectAmount   = DataUtils.GetFloat(data[i++]);
        this.description    = data[i++];

		return true;
		} catch (Exception e){
			Debug.LogWarningFormat ("{0}:FeedData - Error={1}", GetType(), e);
			return false;
		}
	}

    /// <summary>
    /// Reading texture here goes through the lazy getter, so printing can trigger a resource load.
    /// </summary>
    public override string ToString() {
        return string.Format("[GadgetData: id={0}, name={1}, iconTexture={2}, prefabName={3}, column={4}, requirementList={5}, cost={6}, type={7}]", id, name, texture, prefabName, column, requirementList, cost, type);
    }
}
