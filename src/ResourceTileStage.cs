/*
 * The stages of a resource tile's grow/harvest cycle. Actions name a stage as their prerequisite
 * and result; XmlSerializer stores it by name.
 */

public enum ResourceTileStage {
	Depleted,
	Growing,
	Harvesting,
	Mature
}
