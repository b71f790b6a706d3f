/*
 * Runs the game loop. In the IN_GAME state each mouse press shoots a ball, and box drops reported
 * by ShootableObject count down the current level's boxes. Clearing all boxes builds the next
 * level through LevelManager, while firing the last ball starts a 3.5-second timer that ends the
 * game if boxes remain. Balls stay in ballList until Ball asks for removal, or until a stage
 * change or an extra-ball refill removes them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public Chest chest;
    List<Ball> ballList = new List<Ball>();
    [HideInInspector]public GameStates gameState;

    int remainingBallCount;
    int remainingBoxCount;
    public GameObject ballPrefab;
    public Camera controllerCamera;

    int levelCompleteProgress;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        GameAnalytics.Initialize();
        gameState = GameStates.MAIN_MENU;

        chest.setBallCount(0);
        remainingBoxCount = LevelManager.instance.prepareNewLevel();
    }

    /// <summary>
    /// The ball count comes from the level already built by Start, restartClicked or goToNextStage,
    /// so a level must exist before this is called.
    /// </summary>
    public void startClicked()
    {
        UIManager.instance.hideGameOverTimerText();
        // Stopping by string name works because the coroutine is also started by that name.
        StopCoroutine("startGameOverTimer");
        levelCompleteProgress = 0;

        arrangeRemainingBallCount();

        gameState = GameStates.IN_GAME;
        chest.setBallCount(remainingBallCount);
    }

    /// <summary>
    /// Builds a fresh level and resets the chest; an interstitial follows only if AdManager's
    /// cooldown has elapsed.
    /// </summary>
    public void restartClicked()
    {
        StopCoroutine("startGameOverTimer");
        remainingBoxCount = LevelManager.instance.prepareNewLevel();
        chest.setBallCount(0);

        AdManager.instance.showAd();
    }

    void Update ()
    {

        if(gameState == GameStates.IN_GAME)
        {
            if (Input.GetMouseButtonDown(0) && remainingBallCount > 0)
            {
                // The world x and y of the click set the shot force in Ball.shoot.
                shootBall(controllerCamera.ScreenToWorldPoint(Input.mousePosition));

                // Checked after the shot, so the timer starts when the last ball leaves; stopping
                // first keeps two timers from running.
                if (remainingBallCount == 0)
                {
                    StopCoroutine("startGameOverTimer");
                    StartCoroutine("startGameOverTimer");
                }
            }
        }

	}

    /// <summary>
    /// Counts 3.5 seconds down frame by frame and updates the UI; on expiry it ends the game only
    /// if boxes remain, and goToNextStage stops it when the last box drops.
    /// </summary>
    IEnumerator startGameOverTimer()
    {
        float remainingGameOverTime = 3.5f;
        while (true)
        {
            yield return new WaitForEndOfFrame();
            remainingGameOverTime -= Time.deltaTime;
            UIManager.instance.updateGameOverTimerText(remainingGameOverTime);
            if (remainingGameOverTime < 0 )
            {
                Debug.Log(" $$$ remainingBoxCount : " + remainingBoxCount);
                if (remainingBoxCount > 0)
                {
                    gameState = GameStates.MAIN_MENU;
                    UIManager.instance.gameOver();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Callers must ensure remainingBallCount &gt; 0, as Update does, or the count goes negative.
    /// </summary>
    public void shootBall(Vector2 clickPos)
    {
        GameObject ball = Instantiate(ballPrefab);
        ball.SetActive(true);
        Ball ballComponent = ball.GetComponent<Ball>();
        ballComponent.shoot(clickPos);

        ballList.Add(ballComponent);

        remainingBallCount--;
        chest.setBallCount(remainingBallCount);
    }

    /// <summary>
    /// Called by Ball after it sinks; removal from ballList keeps the list to live balls.
    /// </summary>
    public void destroyBall(Ball ball)
    {
        ballList.Remove(ball);
        Destroy(ball.gameObject);
    }

    /// <summary>
    /// Called once per box by ShootableObject; only reaching exactly zero advances the stage.
    /// </summary>
    public void aBoxDropped()
    {
        remainingBoxCount--;

        if (remainingBoxCount == 0)
        {
            goToNextStage();
        }
    }

    /// <summary>
    /// Clears the old stage's balls and timer, builds the next level and refills balls. Example:
    /// the sixth clear shows progress 6, then resets it to 0.
    /// </summary>
    void goToNextStage()
    {
        StopCoroutine("startGameOverTimer");
        foreach(Ball b in ballList)
        {
            Destroy(b.gameObject);
        }
        ballList.Clear();

        UIManager.instance.hideGameOverTimerText();
        remainingBoxCount = LevelManager.instance.prepareNewLevel();
        arrangeRemainingBallCount();
        levelCompleteProgress++;
        chest.setBallCount(remainingBallCount);
        UIManager.instance.updateProgress(levelCompleteProgress);

        // After six cleared stages the progress display shows 0 and the count starts again.
        if (levelCompleteProgress >= 6)
        {
            levelCompleteProgress = 0;
            UIManager.instance.updateProgress(0);
        }
    }

    /// <summary>
    /// Draws a new random count for the current level, so each call may give a different number.
    /// </summary>
    public void arrangeRemainingBallCount()
    {
        remainingBallCount = LevelManager.instance.getRemainingBallCount();
    }

    /// <summary>
    /// Refills to three balls and resumes play, clearing any balls still in flight.
    /// </summary>
    public void useExtraBalls()
    {
        foreach (Ball b in ballList)
        {
            Destroy(b.gameObject);
        }
        ballList.Clear();
        remainingBallCount = 3;
        gameState = GameStates.IN_GAME;

        chest.setBallCount(remainingBallCount);
    }
}

public enum GameStates
{
    MAIN_MENU,
    IN_GAME
}
