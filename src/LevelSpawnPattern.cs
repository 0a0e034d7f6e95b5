/*
 * ScriptableObject asset listing spawn stages: each has min and max spawn delays, random-order and
 * repeat flags, and slots naming animal types.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "New Spawn Pattern", menuName = "SpawnPattern")]
public class LevelSpawnPattern : ScriptableObject
{
	[System.Serializable]
	public class SpawnSlot
	{
		public List<Animal.AnimalType> animalType;
	}
	
	[System.Serializable]
	public class Stage
	{
		public float minSpawnDelay = 0.0f;
		public float maxSpawnDelay = 0.0f;
		public bool randomOrder = false;
		public bool repeatForever = false;
		
		public List<SpawnSlot> stageSlots = new List<SpawnSlot>();
	}

	public List<Stage> stages = new List<Stage>();
}
