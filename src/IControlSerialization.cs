/// <summary>
/// Lets an object say whether it should be saved; the extended interface also asks whether to save
/// the whole object.
/// </summary>
public interface IControlSerialization
{
	bool ShouldSave();
}

public interface IControlSerializationEx : IControlSerialization
{
	bool ShouldSaveWholeObject();
}
