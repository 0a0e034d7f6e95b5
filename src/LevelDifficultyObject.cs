/*
 * ScriptableObject asset, created from the LevelDifficulty menu, that lists stages, each with a
 * duration and a per-type animal count to spawn.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "New Level Difficulty", menuName = "LevelDifficulty")]
public class LevelDifficultyObject : ScriptableObject
{
    [System.Serializable]
    public class AnimalSpawn
    {
        public Animal.AnimalType animalType;
        [Tooltip("Ile zwierzat danego typu ma sie zespawnowac w tym stage'u")]
        public float animalsCount;
    }

    [System.Serializable]
    public class Stage
    {
        public float stageDuration;
        public List<AnimalSpawn> stageAnimals = new List<AnimalSpawn>();
    }

    public List<Stage> stages = new List<Stage>();
}
