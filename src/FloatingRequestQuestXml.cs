/// <summary>
/// Abstract saved form of a floating quest: it keeps the parent tile coordinates, and each subtype
/// rebuilds its quest in Create.
/// </summary>
public abstract class FloatingRequestQuestXml
{
	public string parentTileCoordinates;
	
	protected FloatingRequestQuestXml() {}
	
	public abstract FloatingRequestQuest Create();
}
