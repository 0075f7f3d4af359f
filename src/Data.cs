/// <summary>
/// One record of a database table. FeedData fills it from one row of the data file, column by
/// column, and returns false for a row that must not be kept.
/// </summary>
public abstract class Data
{
    public int id { get; protected set; }

    public abstract bool FeedData(string[] data);
}
