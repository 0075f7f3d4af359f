namespace CalriRio
{
    /// <summary>
    /// A dungeon floor of Data/Dungeon: its name and the map its battle is built from.
    /// </summary>
    public class DungeonData : Data
    {
        public string name { get; private set; }
        public int mapId { get; private set; }

        public override bool FeedData(string[] data)
        {
            id = DataUtils.GetInt(data[0]);
            name = data[1];
            mapId = DataUtils.GetInt(data[2]);
            return true;
        }
    }
}
