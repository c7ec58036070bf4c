/// <summary>
/// Before each pop, picks the cave or ordinary water bubble prefab by IsCave.
/// </summary>
public class BubbleSpawner : PooledObjectSpawner
{
	public bool IsCave = false;

	public override void PrePop()
	{
		PrefabName = IsCave ? "Water_Cave_Bubbles" : "Water_Bubbles";
	}
}
