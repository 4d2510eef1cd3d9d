/*
 * Keeps the two-round match state across scene loads. One persistent instance records each
 * player's elapsed time and repairer score after a round, reloads the level for the swapped second
 * round, and then opens the results scene. Clear resets it for a new match.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerScore
{
    public int maxTime = 0;
    public int maxScore = 0;

    public PlayerScore(int mt, int ms)
    {
        maxTime = mt;
        maxScore = ms;
    }
}

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private string gameLevel = "test";

    private static GameManager instance;

    private PlayerScore firstPlayer = null;
    private bool secondRound = false;
    private PlayerScore secondPlayer = null;

    private void Awake()
    {
        // A newer instance replaces the older one, so the latest scene's settings win.
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = this;

        DontDestroyOnLoad(gameObject);
    }

    public static GameManager Instance { get => instance; }

    #region Scenes Methods
    public void Clear()
    {
        firstPlayer = null;
        secondPlayer = null;
        secondRound = false;
    }
    public bool IsSecondRound { get => secondRound;  }

    public void Continue()
    {
        GatitoReparador gr = GameObject.FindObjectOfType<GatitoReparador>();

        // The first call stores round one and replays; the second stores round two and shows
        // results; further calls do nothing until Clear.
        if (firstPlayer == null)
        {
            firstPlayer = new PlayerScore(FindObjectOfType<UIManager>().ElapsedTime, gr.Score);
            secondRound = true;
            RetryLevel();
        }
        else if (secondPlayer == null)
        {
            secondPlayer = new PlayerScore(FindObjectOfType<UIManager>().ElapsedTime, gr.Score);
            secondRound = false;

            SceneManager.LoadScene("results");
        }
    }

    public void RetryLevel()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds a new array on each call; an entry stays null until its round has finished.
    /// </summary>
    public PlayerScore[] GetScores { get => new PlayerScore[] { firstPlayer, secondPlayer }; }

    public void Play()
    {
        SceneManager.LoadScene(gameLevel);
    }
    public void Exit()
    {
        Application.Quit();
    }
    #endregion
}
