namespace CalriRio
{
    /// <summary>
    /// The dungeon the player entered.
    /// </summary>
    public class DungeonItem
    {
        public DungeonData dungeonData { get; private set; }

        public DungeonItem(DungeonData dungeonData)
        {
            this.dungeonData = dungeonData;
        }
    }
}
