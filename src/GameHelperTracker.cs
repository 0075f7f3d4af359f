/// <summary>
/// Holds a world type, a map id and a fail count. The constructor starts the count at 1,
/// SetFailCount overwrites it, and ToString formats all three into one bracketed string.
/// </summary>
public class GameHelperTracker {

    public GameHelperTracker(WorldType worldType, int mapId) {
        this.worldType = worldType;
        this.mapId = mapId;
        this.failCount = 1;
    }

    public WorldType worldType { get; private set; }
    public int mapId { get; private set; }
    public int failCount { get; private set; }

    public void SetFailCount(int count) {
        this.failCount = count;
    }

    public override string ToString() {
        return string.Format("[GameHelperTracker: worldType={0}, mapId={1}, failCount={2}]", worldType, mapId, failCount);
    }
}
