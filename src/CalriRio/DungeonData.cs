namespace CalriRio
{
    /// <summary>
    /// A dungeon: the map its battle is built from.
    /// </summary>
    public class DungeonData
    {
        public int mapId;

        public DungeonData(int mapId)
        {
            this.mapId = mapId;
        }
    }
}
