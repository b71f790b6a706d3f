/*
 * Updates the chest display: nothing in the main menu, a ball icon with "x N" while balls remain,
 * and a no-more-balls message at zero or below.
 */
using UnityEngine;
using TMPro;

public class Chest : MonoBehaviour
{

    public SpriteRenderer ballImage;
    public TextMeshPro ballCountText;
    public TextMeshPro noMoreBallText;

    public void setBallCount(int remainingBallCount)
    {

        // The menu state is checked first, so the count argument is ignored there.
        if (GameManager.instance.gameState == GameStates.MAIN_MENU)
        {
            ballImage.gameObject.SetActive(false);
            ballCountText.text = string.Empty;
            noMoreBallText.gameObject.SetActive(false);
        }
        else if (remainingBallCount > 0)
        {
            ballImage.gameObject.SetActive(true);
            ballCountText.text = "x " + remainingBallCount;
            noMoreBallText.gameObject.SetActive(false);
        }
        else
        {
            ballImage.gameObject.SetActive(false);
            ballCountText.text = string.Empty;
            noMoreBallText.gameObject.SetActive(true);
        }
    }
}
