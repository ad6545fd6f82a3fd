/*
 * Serializable pair that links one Location value to a scene name.
 */
using UnityEngine;
using System;

[Serializable]
public struct LocationSceneMapping {
	public Location location;
	public string sceneName;
}
