/*
 * Parses one background row of four columns (id, name, icon name and prefab name) and derives its
 * type from the id, so ids 1 to 3 map to the three named values. SetData copies another instance
 * field by field.
 */
using UnityEngine;

public class BackgroundData : Data
{
    public enum Type
    {
        CandyLand = 1,
        MoonLand = 2,
        DarkLand = 3
    }

    public string                   name { get; private set; }
    public string                   iconName { get; private set; }
    public string                   prefabName { get; private set; }
    public Type                     type { get; private set; }

    public override bool FeedData(string[] data)
    {
        try
        {
            int index           = 0;
            id                  = DataUtils.GetInt(data[index++]);
            name                = data[index++];
            iconName            = data[index++];
            prefabName          = data[index++];

            // The cast does not validate: an id of 4 yields an unnamed Type value that ToString
            // prints as 4.
            type                = (Type)id;
        }
        catch (System.Exception e)
        {
            // Fields assigned before the failing column keep their new values, such as id and name
            // on a two-column row.
            Debug.LogWarningFormat("{0}:FeedData - Error={1}", GetType(), e);
            return false;
        }

        return true;
    }

    public void SetData(BackgroundData backgroundData)
    {
        if (backgroundData == null)
        {
            return;
        }

        id                  = backgroundData.id;
        name                = backgroundData.name;
        iconName            = backgroundData.iconName;
        prefabName          = backgroundData.prefabName;
        type                = backgroundData.type;
    }

    public override string ToString ()
    {
        return string.Format ("[BackgroundData: id={0}, name={1}, iconName={2}, prefabName={3}, type={4}]", id, name, iconName, prefabName, type);
    }
}
