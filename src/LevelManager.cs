/*
 * Picks levels from a shuffled prefab list, instantiating one at a time and destroying the
 * previous one. prepareNewLevel returns the level's box count, and getRemainingBallCount derives a
 * random ball allowance from it, so a level must be built first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public List<GameObject> levelPrefabList;
    GameObject lastGeneratedLevel;

    int currentIndex;

    public static LevelManager instance;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Ordering by fresh GUIDs shuffles the list.
        levelPrefabList = levelPrefabList.OrderBy(a => System.Guid.NewGuid()).ToList();
    }

    public int prepareNewLevel()
    {
        if (lastGeneratedLevel != null)
        {
            Destroy(lastGeneratedLevel);
        }


        // Incremented before use, so the first level is index 1, and index 0 is reached only on
        // wrap, when the list is reshuffled; levelPrefabList must not be empty.
        currentIndex++;
        if (currentIndex >= levelPrefabList.Count)
        {
            currentIndex = 0;

            levelPrefabList = levelPrefabList.OrderBy(a => System.Guid.NewGuid()).ToList();
        }

        GameObject prefab = levelPrefabList[currentIndex];

        lastGeneratedLevel = Instantiate(prefab);
        lastGeneratedLevel.SetActive(true);

        return lastGeneratedLevel.GetComponent<LevelInfo>().numberOfBlockToBeDestroyed;
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound. Example: 18 boxes give 4 or 5 balls, 27 give
    /// 7 to 9, and any other count n gives n-1 or n-2.
    /// </summary>
    public int getRemainingBallCount()
    {
        int levelBox = lastGeneratedLevel.GetComponent<LevelInfo>().numberOfBlockToBeDestroyed;
        if (levelBox == 18)
        {
            return 6 - UnityEngine.Random.Range(1, 3);
        }
        else
        {
            if (levelBox == 27)
            {
                return 10 - UnityEngine.Random.Range(1, 4);
            }
            else
            {
                return levelBox - UnityEngine.Random.Range(1, 3);
            }
        }
    }
}
