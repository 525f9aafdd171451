/*
 * Marks a game object that can write its state into an XML data object and read it back from one.
 * T is the XmlSerializer class that holds the state (for example TileXml for a Tile).
 */

public interface IXmlStorable<T> where T : class {
	/// <summary>
	/// Restores the state kept in xml.
	/// </summary>
	void Load(T xml);

	/// <summary>
	/// Writes the state into xml, or into a new object when xml is null, and returns it.
	/// </summary>
	T Save(T xml = null);
}
