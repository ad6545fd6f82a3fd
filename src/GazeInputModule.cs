/*
 * Empty subclass that keeps the GazeInputModule name working as a GvrPointerInputModule, with
 * every use flagged by the Obsolete attribute.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Obsolete("GazeInputModule is deprecated. Use GvrPointerInputModule instead.")]
public class GazeInputModule : GvrPointerInputModule {}
