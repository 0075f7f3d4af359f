/*
 * Static lookups over the GadgetData rows held by DatabaseManager, either by id or by a linear
 * scan. The scans match the gadget type, or its enum name as a string, and return the first match
 * or null.
 */
using CalriRio;

public class GadgetDatabase : Database<GadgetData> {
    public static GadgetData GetData(int id) {
        return DatabaseManager.GetData<GadgetData>(id);
    }

    public static GadgetData GetDataByType(GadgetType gadgetType) {
        var gDatas = DatabaseManager.GetDatas<GadgetData>();
        foreach(var gData in gDatas) {
            if(gData.type == gadgetType) {
                return gData;
            }
        }
        return null;
    }

    public static GadgetData GetDataByTypeString(string typeString) {
        var gDatas = DatabaseManager.GetDatas<GadgetData>();
        foreach (var gData in gDatas) {
            // The comparison is exact and case-sensitive against the enum member's name.
            if (gData.type.ToString() == typeString) {
                return gData;
            }
        }
        return null;
    }
}
