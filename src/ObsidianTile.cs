using UnityEngine;

/// <summary>
/// ObsidianTiles represent obsidian outcrops capable of mining obsidian, a construction resource.
/// ObsidianTiles don't have any behaviours besides mining obsidian.
/// </summary>
public class ObsidianTile : ResourceTile {
    public override string GetGeneratedResourceName() {
        return Resource.obsidianName;
    }

    public override bool ShouldDry() {
        return false;
    }
}
