/*
 * Declares an enum whose only member is None, which is 0 and the default.
 */
using UnityEngine;

namespace KG2 {
	public enum Mission {
		None,
	}
}
