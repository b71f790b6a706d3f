/*
 * Drives the game's screen flow by switching between menu, in-game and end-game panels and
 * tweening the cannon up for play and down otherwise with DOTween. Start shows the menu with the
 * saved level and best score, and startClicked, gameOver, restartClicked and useExtraBalls each
 * switch panels and then, except gameOver, forward to GameManager. On game over, if an
 * incentivized ad is available and extra balls weren't taken this round, a countdown coroutine
 * runs for about six seconds before hiding the offer. Level and best score persist in PlayerPrefs,
 * and updateProgress raises the level once its sixth segment is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    public GameObject mainMenuPanel;
    public GameObject inGamePanel;
    public GameObject endGamePanel;

    public GameObject extraBallPanel;

    public Text levelText;
    public Text bestScoreText;
    
    public Text levelStartText;
    public Text levelEndText;
    
    public Image progressImage_1;
    public Image progressImage_2;
    public Image progressImage_3;
    public Image progressImage_4;
    public Image progressImage_5;
    public Image progressImage_6;

    public Text scoreText;

    public Transform cannonTransform;

    public Text gameOverTimerText;

    public Image toFillImage;

    /// <summary>
    /// Cleared at start and restart, set by useExtraBalls; gameOver checks it so the extra-ball
    /// offer appears at most once per round.
    /// </summary>
    bool extraBallUsed = false;

    /// <summary>
    /// Assigned in Awake; another UIManager waking later would replace it.
    /// </summary>
    public static UIManager instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Both values come from PlayerPrefs through the properties below, giving 1 and 0 before
        // anything is saved.
        this.levelText.text = "Lvl. " + LEVEL;
        this.bestScoreText.text = "Best: " + BEST_SCORE;
        this.moveCannonDown();
        this.mainMenuPanel.SetActive(true);
        this.inGamePanel.SetActive(false);
        this.endGamePanel.SetActive(false);
    }
    
    public void startClicked()
    {
        this.extraBallUsed = false;
        this.moveCannonUp();
        this.mainMenuPanel.SetActive(false);
        this.inGamePanel.SetActive(true);
        this.scoreText.text = "0";
        // The two ends of the progress bar show the current level and the next one.
        this.levelStartText.text = "" + LEVEL;
        this.levelEndText.text = "" + (LEVEL + 1);
        this.updateProgress(0);
        GameManager.instance.startClicked();
    }

    public void gameOver()
    {
        this.moveCannonDown();
        this.mainMenuPanel.SetActive(false);
        this.inGamePanel.SetActive(false);
        this.endGamePanel.SetActive(true);

        if (AdManager.instance.isIncentivizedAvailable()==true && this.extraBallUsed == false)
        {
            this.extraBallPanel.SetActive(true);
            // Started by name so restartClicked and useExtraBalls can stop it with the same
            // string.
            this.StartCoroutine("countDown");
        }
    }

    /// <summary>
    /// Hides all six segments, then shows the first completeCount of them, e.g. 3 shows segments 1
    /// to 3; zero or negative shows none and anything above 6 acts like 6. Every call with 6 or
    /// more adds one to the saved LEVEL, so two such calls add two levels.
    /// </summary>
    public void updateProgress(int completeCount)
    {
        this.progressImage_1.gameObject.SetActive(false);
        this.progressImage_2.gameObject.SetActive(false);
        this.progressImage_3.gameObject.SetActive(false);
        this.progressImage_4.gameObject.SetActive(false);
        this.progressImage_5.gameObject.SetActive(false);
        this.progressImage_6.gameObject.SetActive(false);
        if (completeCount > 0)
        {
            this.progressImage_1.gameObject.SetActive(true);
        }
        if (completeCount > 1)
        {
            this.progressImage_2.gameObject.SetActive(true);
        }
        if (completeCount > 2)
        {
            this.progressImage_3.gameObject.SetActive(true);
        }
        if (completeCount > 3)
        {
            this.progressImage_4.gameObject.SetActive(true);
        }
        if (completeCount > 4)
        {
            this.progressImage_5.gameObject.SetActive(true);
        }
        if (completeCount > 5)
        {
            this.progressImage_6.gameObject.SetActive(true);
            // Writes straight to PlayerPrefs; the level texts already on screen are not refreshed
            // here.
            LEVEL++;
        }
    }

    public int LEVEL
    {
        get
        {
            return  PlayerPrefs.GetInt("LEVEL", 1);
        }
        set
        {
            PlayerPrefs.SetInt("LEVEL", value);
        }
    }

    public int BEST_SCORE
    {
        get
        {
            return PlayerPrefs.GetInt("BEST_SCORE", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BEST_SCORE", value);
        }
    }

    public void moveCannonUp()
    {
        // Each call starts a new Y tween, here over 0.5 s; moveCannonDown uses 0.8 s.
        this.cannonTransform.DOMoveY(-3.6f, 0.5f);
    }

    public void moveCannonDown()
    {
        this.cannonTransform.DOMoveY(-6f, 0.8f);
    }

    public void updateGameOverTimerText(float remainingTime)
    {
        this.gameOverTimerText.text = "" + this.secondsToText(remainingTime);
    }

    public void hideGameOverTimerText()
    {
        this.gameOverTimerText.text = "";
    }

    private string secondsToText(Single time)
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);
        // Hours appear only from 3600 s up; 75 s gives "01:15". Hours excludes whole days, so
        // 90000 s shows "01:00:00".
        if (time >= 60*60)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        return string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }

    public void restartClicked()
    {
        this.extraBallUsed = false;
        this.moveCannonDown();
        // Stops a running offer countdown so it can't re-show the end panel after returning to the
        // menu.
        this.StopCoroutine("countDown");
        this.endGamePanel.SetActive(false);
        this.extraBallPanel.SetActive(false);
        this.inGamePanel.SetActive(false);
        this.mainMenuPanel.SetActive(true);
        GameManager.instance.restartClicked();
    }

    IEnumerator countDown()
    {
        this.toFillImage.fillAmount = 1.0f;

        while (true)
        {
            yield return new WaitForEndOfFrame();

            // Drains deltaTime/6 per frame, so from 1.0 the fill empties in about six seconds; at
            // 60 fps each step is about 0.0028.
            this.toFillImage.fillAmount -= Time.deltaTime / 6.0f;
            if (this.toFillImage.fillAmount <= 0)
            {
                this.extraBallPanel.SetActive(false);
                break;
            }
        }
        // After the timeout the end panel stays up without the offer.
        this.extraBallPanel.SetActive(false);
        this.inGamePanel.SetActive(false);
        this.mainMenuPanel.SetActive(false);
        this.endGamePanel.SetActive(true);
    }

    public void useExtraBalls()
    {
        // Stops the countdown first so it can't switch panels back to the end screen once play
        // resumes.
        this.StopCoroutine("countDown");
        this.endGamePanel.SetActive(false);
        this.extraBallPanel.SetActive(false);
        this.mainMenuPanel.SetActive(false);
        this.inGamePanel.SetActive(true);
        this.extraBallUsed = true;
        this.moveCannonUp();
        GameManager.instance.useExtraBalls();
    }
}
