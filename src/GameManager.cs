/*
 * Runs rounds of a falling-obstacle game and the panels around them. A start click sets
 * isGameRunning and launches the spawner coroutine, and the hero and keeper report hits through
 * the static instance. failed stops the round, saves the best score to PlayerPrefs and shows the
 * end panel. From the end panel, restart shows an ad, clears obstacles and returns to the lobby,
 * while clickedRevive requests a rewarded ad and revive resumes play with the score kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public GameObject lobbypanel, endpanel;
    public GameObject hero;
    public GameObject squareObs, circleObs, lineObs, arrowObs;
    public GameObject contButton;
    public SpriteRenderer bg;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI bestText, endBestText;

    int score;
    int best;
    int spawners;
    bool showedRewarded;
    public bool isGameRunning = false;
    public static GameManager instance;

    void Awake()
    {
        instance = this;
        best = PlayerPrefs.GetInt("best");
        bestText.SetText(best.ToString());
    }

    public void increaseScore()
    {
        // Hits after failure are ignored, so obstacles still landing on the keeper during the end
        // delay add no points.
        if(!isGameRunning)
        {
            return;
        }
        
        score++;
        scoreText.SetText(score.ToString());

        if(score % 10 == 0)
        {
            // On every tenth point the background tweens to a random colour. Integer Random.Range
            // excludes its maximum, so each channel is 150 to 254, which is about 0.59 to 1 after
            // dividing by 255, keeping the tint light.
            Color tempColor = new Color(UnityEngine.Random.Range(150, 255), UnityEngine.Random.Range(150, 255), UnityEngine.Random.Range(150, 255));
            tempColor /= 255f;
            tempColor.a = 255f;
            bg.DOColor(tempColor, 0.5f);
        }
    }

    public void clickedStart()
    {
        isGameRunning = true;

        scoreText.SetText("0");
        scoreText.gameObject.SetActive(true);
        lobbypanel.SetActive(false);

        StartCoroutine(spawnObject());
    }

    public void clickedRestart()
    {
        AdManager.current.showAd();

        // Clearing showedRewarded lets the next round offer the continue button again;
        // isGameRunning is left alone, so play resumes only through clickedStart.
        score = 0;
        showedRewarded = false;
        
        scoreText.gameObject.SetActive(false);
        endpanel.SetActive(false);
        lobbypanel.SetActive(true);

        KeeperController.instance.resetPos();

        var allobs = GameObject.FindGameObjectsWithTag("obs");
        foreach(var obs in allobs)
        {
            Destroy(obs);
        }
    }

    public void revive()
    {
        // The field is cleared before play resumes, and the score is kept, so the gravity tiers in
        // spawnObject carry over.
        var allobs = GameObject.FindGameObjectsWithTag("obs");
        foreach(var obs in allobs)
        {
            Destroy(obs);
        }
        
        isGameRunning = true;
        endpanel.SetActive(false);
        StartCoroutine(spawnObject());
    }

    public void clickedRevive()
    {
        // The flag is set before the ad runs, so waitForEnd will not show the continue button
        // again until clickedRestart resets it.
        showedRewarded = true;
        contButton.SetActive(false);
        AdManager.current.ShowIncentivizedAdForContinue();
    }

    public void failed()
    {
        // This guard makes repeated hits in the same frame start only one end sequence.
        if(!isGameRunning)
        {
            return;
        }
        
        isGameRunning = false;
        StartCoroutine(waitForEnd());
    }

    IEnumerator waitForEnd()
    {
        yield return new WaitForSeconds(0.1f);

        // Best is reread with a default of 0 and overwritten only when beaten. For example, best
        // 12 and score 15 saves 15, and both labels then show 15.
        best = PlayerPrefs.GetInt("best", 0);
        if(score > best)
        {
            best = score;
            PlayerPrefs.SetInt("best", best);
        }
        bestText.SetText(best.ToString());
        endBestText.SetText(best.ToString());
        
        endpanel.SetActive(true);
        if(AdManager.current.isIncentivizedAvailable() && !showedRewarded)
        {
            contButton.SetActive(true);
        }
    }

    /// <summary>
    /// Loop ends on the next pass after isGameRunning turns false, so at most one wave spawns after
    /// failure, or once a newer spawner starts, so waves never double.
    /// </summary>
    IEnumerator spawnObject()
    {
        int id = ++spawners;
        while(true)
        {
            if(!isGameRunning || id != spawners)
            {
                break;
            }

            // Integer range gives 0 to 99. Values 21 to 99 spawn a burst and 0 to 20 spawn a line;
            // 0 to 19 also add an arrow, so 20 alone gives a line without an arrow.
            int rand = UnityEngine.Random.Range(0, 100);

            if(rand > 20)
            {
                GameObject obs;

                // Upper bound is redrawn each pass, so the burst size varies but stays between 5
                // and 9.
                for(int i = 0 ; i < UnityEngine.Random.Range(5, 10) ; i++)
                {
                    int randShape = UnityEngine.Random.Range(0, 60);
                    if(randShape < 30)
                    {
                        float randSize = UnityEngine.Random.Range(0.7f, 1.2f);
                        obs = Instantiate(squareObs);
                        obs.transform.localScale *= randSize;
                        obs.transform.position = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(5.5f, 7.5f), 0);
                    }
                    else
                    {
                        float randSize = UnityEngine.Random.Range(0.7f, 1.8f);
                        obs = Instantiate(circleObs);
                        obs.transform.localScale *= randSize;
                        obs.transform.position = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(5.5f, 7.5f), 0);
                    }

                    // Gravity rises in tiers: above 50 uses 0.5, above 100 uses 0.7, above 150
                    // uses 0.9. At 50 or less the prefab's own scale stays, and score 120 gives
                    // 0.7. Both prefabs need a Rigidbody2D.
                    if(score > 150)
                    {
                        obs.GetComponent<Rigidbody2D>().gravityScale = 0.9f;
                    }
                    else if(score > 100)
                    {
                        obs.GetComponent<Rigidbody2D>().gravityScale = 0.7f;
                    }
                    else if(score > 50)
                    {
                        obs.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
                    }
                }
            }
            else
            {
                GameObject obs = Instantiate(lineObs);
                obs.transform.position = new Vector3(0, 6f);
            }

            if(rand < 20)
            {
                GameObject obs = Instantiate(arrowObs);
                obs.transform.position = new Vector3(UnityEngine.Random.Range(-3f, 3f), 6f, 0);
            }

            // Waves come 1.2 to 2 seconds apart, and the stop checks run only after this wait.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.2f, 2f));
        }
    }
}
