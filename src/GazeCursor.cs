/*
 * A BaseCursor subclass adding no members, so it behaves exactly like BaseCursor.
 */
using UnityEngine;

public class GazeCursor : BaseCursor {
}
