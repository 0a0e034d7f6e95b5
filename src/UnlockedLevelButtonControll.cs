/*
 * Fills a level card with the level's name and a miniature sprite loaded from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockedLevelButtonControll : MonoBehaviour
{
    public Text levelName;
    public Image miniature;
    
    public void SetLevelData(DataManager.ConfigDataManager.LevelDescription levelDescription)
    {
        levelName.text = levelDescription.levelName;
        // The path is the miniatures path with the level index appended; a missing sprite leaves
        // null.
        miniature.sprite = (Sprite)Resources.Load(DataManager.PathData.LevelsMiniaturesGraphic + levelDescription.levelIndex, typeof(Sprite));
    }
}
