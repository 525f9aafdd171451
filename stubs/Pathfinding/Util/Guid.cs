/*
 * Stand-in for the A* Pathfinding package's Pathfinding.Util.Guid: not the package. A random
 * identifier (a System.Guid) whose ToString is 32 hex digits.
 */
namespace Pathfinding.Util {
	public struct Guid {
		readonly System.Guid value;

		Guid(System.Guid value) {
			this.value = value;
		}

		public static Guid NewGuid() {
			return new Guid(System.Guid.NewGuid());
		}

		public override string ToString() {
			return value.ToString("N");
		}
	}
}
