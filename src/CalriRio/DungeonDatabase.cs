/*
 * Dungeon floor records, read row by row and keyed by id.
 */
namespace CalriRio
{
    /// <summary>
    /// No PostDatabaseRead override, so lookups go by id only.
    /// </summary>
    public class DungeonDatabase : Database<DungeonData>
    {
    }
}
