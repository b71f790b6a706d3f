/*
 * Holds the number of boxes that must drop to clear a level prefab.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public int numberOfBlockToBeDestroyed;
}
