/*
 * One part of the saved game (tiles, clouds, resources, ...) kept in its own file under
 * Application.persistentDataPath. PersistenceController creates one provider a part and calls
 * Load, Save and Clear on it.
 */

public interface PersistenceProvider<T> {
	/// <summary>
	/// Reads the saved part (or its starting data on the first run) and returns it.
	/// </summary>
	T Load();

	/// <summary>
	/// Writes the part's current state; returns whether it was saved.
	/// </summary>
	bool Save();

	/// <summary>
	/// Deletes the saved part.
	/// </summary>
	void Clear();
}
