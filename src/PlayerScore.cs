/*
 * Gathers points that arrive close together and shows their total once a second passes with no new
 * points. AddScore adds to a running sum and restarts the timer; Update waits out that quiet
 * second and hands the sum to the particle display. A level restart clears the sum and the
 * display.
 */
using UnityEngine;
using System.Collections;

public class PlayerScore : MonoBehaviour
{
    bool mIsCountingScore = false;
    int mScoreCounter = 0;
    float mScoreDisplayTimer = 0f;

    public ScoreParticlesController ScoreParticles;

    void Start()
    {
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    void OnLevelRestarted()
    {
        mScoreCounter = 0;
        mIsCountingScore = false;
        mScoreDisplayTimer = 0f;
        ScoreParticles.Reset();
    }

    public void AddScore(int amount)
    {
        mIsCountingScore = true;
        mScoreCounter += amount;
        // Restarting the timer means a steady stream of points delays the display. For example, 10
        // at 0 s and 5 at 0.5 s show as 15 at about 1.5 s.
        mScoreDisplayTimer = 0f;
    }

    public void PlayScore( int amount )
    {
        ScoreParticles.Reset();
        StartCoroutine(DelayedStart(amount));
    }

    IEnumerator DelayedStart( int score )
    {
        // Waiting until the end of the frame gives the Reset above a frame to take effect before
        // the new score plays.
        yield return new WaitForEndOfFrame();
        ScoreParticles.Play(score);
    }
    
    // Update is called once per frame
    void Update()
    {
        if( mIsCountingScore )
        {
            mScoreDisplayTimer += Time.deltaTime;
            if( mScoreDisplayTimer >= 1f )
            {
                PlayScore(mScoreCounter);
                mScoreDisplayTimer = 0f;
                mScoreCounter = 0;
                mIsCountingScore = false;
            }
        }
    }
}
