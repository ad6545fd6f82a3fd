/*
 * Loads one CSV table of fish for each listed scene from Resources under Fish/<scene> when
 * constructed, and returns the tables by scene name.
 */
using UnityEngine;
using RGCommon;
using System.Collections.Generic;
using System;

public class FishParser {
	private const string folderName = "Fish";

	private Dictionary<string, CSVTable> sceneFishes;
	private string[] scenes = new string[]{"Cave01", "CherryFalls01", "OceanLake01", "River", "Swamp_01"};

	public FishParser()
	{
		sceneFishes = new Dictionary<string, CSVTable>();

		// Dictionary.Add throws if a scene name appears twice in the list.
		for (int i = 0; i < scenes.Length; i++) {
			sceneFishes.Add(scenes[i], ParseFishesForScene(scenes[i]));
		}
	}

	private CSVTable ParseFishesForScene(string sceneName)
	{
		var resFile = new CSVTable();
		resFile.LoadFromResources(folderName + "/" + sceneName);
		
		return resFile;
	}

	public CSVTable GetFishBySceneName(string sceneName) {
		CSVTable fishes;
		// An unknown scene name throws rather than returning null.
		if (!sceneFishes.TryGetValue (sceneName, out fishes)) {
			throw new ArgumentException("No fish definitions found for scene: " + sceneName);
		}
		return fishes;
	}
}
