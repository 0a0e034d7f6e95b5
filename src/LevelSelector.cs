/*
 * Builds the level cards inside the scroll view from the configured level list and reports which
 * level the snap view currently shows. The first call instantiates one LevelButtonControll card
 * per level under the ScrollRect content. Later calls reuse those cards: they hide all of them,
 * then re-enable and refresh one per level, creating more only when the list has grown.
 * ItemsCollection keeps the level indices in card order, so a card position from
 * HorizontalScrollSnap maps back to a level index.
 */
using System.Collections.Generic;
using static DataManager;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
    public HorizontalScrollSnap ScrollSnapViewReference;
    public GameObject LevelAvatarPrefab;	//level avatar on-grid prefab to be instantiated, positioned and filled with data

// ----------------------------------------------------------------------------

    protected ScrollRect _scrollRectRef;								//reference to the grid scroll rect component
    protected List<int> ItemsCollection;								//Contains level id's
    protected List<LevelButtonControll> _listObjectsRef = new List<LevelButtonControll>();	//Contains level items references

    #region Populate

    // Add new levels from ConfigData Manager Level Toggle and return recommend selected level
    public int PopulateScrollViewWithItemsAndReturnActiveLevelIndex()
    {
        if (ScrollSnapViewReference != null)
        {
            _scrollRectRef = ScrollSnapViewReference.GetComponent<ScrollRect>();
        }
        // Ends as the highest list position j > 0 whose required score the player has reached in
        // the previous level. If level 1 needs 100 against a previous highscore of 150, and level
        // 2 needs 300 against 50, the result is 1. With no match it stays 0.
        int recommendedLevelToSelect = 0;
        // if not populated
        List<ConfigDataManager.LevelDescription> levelsList = Singleton.DataManager.ConfigManager.Viewer.GetLevels();

        if (ItemsCollection == null || ItemsCollection.Count == 0)
        {
            ItemsCollection = new List<int>();
            for (int j = 0; j < levelsList.Count; j++)
            {
                ItemsCollection.Add(levelsList[j].levelIndex);
                GameObject listItem = Instantiate(LevelAvatarPrefab);
                listItem.name = "Level_" + j;
                _listObjectsRef.Add(listItem.GetComponent<LevelButtonControll>());
                // SetLevelData runs after Instantiate, so the card's Awake defaults are already
                // applied. The card is parented afterwards with worldPositionStays false to keep
                // its local layout.
                _listObjectsRef[j].SetLevelData(levelsList[j]);
                listItem.transform.SetParent(_scrollRectRef.content, false);

                listItem.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                listItem.transform.localScale = Vector3.one;

                if (j > 0 && levelsList[j].requiredScore <= Singleton.DataManager.ProfileManager.Viewer.GetHighscore(levelsList[j - 1].levelIndex))
                {
                    recommendedLevelToSelect = j;
                }
            }
        }
        else // repopulate
        {
            ItemsCollection.Clear();

            for (int i = 0; i < _listObjectsRef.Count; i++)
            {
                // Cards beyond the current level count stay hidden after the loop below.
                _listObjectsRef[i].gameObject.SetActive(false);
            }

            // update score
            for (int j = 0; j < levelsList.Count; j++)
            {
                ItemsCollection.Add(levelsList[j].levelIndex);

                if (j > 0 && levelsList[j].requiredScore <= Singleton.DataManager.ProfileManager.Viewer.GetHighscore(levelsList[j - 1].levelIndex))
                {
                    recommendedLevelToSelect = j;
                }

                if (_listObjectsRef.Count > j)
                {
                    _listObjectsRef[j].gameObject.SetActive(true);
                    _listObjectsRef[j].SetLevelData(levelsList[j]);
                    _listObjectsRef[j].gameObject.transform.localScale = Vector3.one;
                }
                else
                {
                    GameObject listItem = Instantiate(LevelAvatarPrefab);
                    listItem.name = "Level_" + j;
                    _listObjectsRef.Add(listItem.GetComponent<LevelButtonControll>());
                    _listObjectsRef[j].SetLevelData(levelsList[j]);
                    listItem.transform.SetParent(_scrollRectRef.content, false);

                    listItem.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                    listItem.transform.localScale = Vector3.one;
                }
            }
        }
        // The value is a position in the list, not a levelIndex.
        return recommendedLevelToSelect;
    }

    #endregion

    #region Getters

    public int GetCurrentlySelectedLevelIndexFromScrollView()
	{
        // Only valid after a populate call has filled ItemsCollection in the same order as the
        // snap items.
        return ItemsCollection[ScrollSnapViewReference.CurrentItem()];
    }
    #endregion
}
