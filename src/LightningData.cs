/// <summary>
/// Plain data holder pairing an id with a lightning height; it has no behavior.
/// </summary>
public class LightningData
{
	public float lightning_height;
	public string id;

	public LightningData()
	{
	}
}
