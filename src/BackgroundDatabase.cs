/*
 * Looks up one background row by id through the shared database manager.
 */
using UnityEngine;

public class BackgroundDatabase : CalriRio.Database<BackgroundData>
{

    public static BackgroundData GetData(int id)
    {
        return CalriRio.DatabaseManager.GetData<BackgroundData>(id);
    }
}
