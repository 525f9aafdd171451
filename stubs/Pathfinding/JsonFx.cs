/*
 * Stand-in for the A* Pathfinding package's bundled JSON library namespace: not the package.
 * FloatingBuildingRequestQuest imports Pathfinding.Serialization.JsonFx but uses nothing from it, so
 * the namespace only needs to exist.
 */
namespace Pathfinding.Serialization.JsonFx {
	internal static class NamespacePlaceholder {
	}
}
