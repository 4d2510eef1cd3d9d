/*
 * Runs one level. Awake records the starting spawn interval and scroll speed, lines both cats up
 * at nivelAltura, and schedules repeating speed increases, decoration spawns and the first spawn
 * pattern. Each pattern spawns one object after each of its delays, then waits spawnTime and
 * starts another random pattern. When the repairer runs out of lives, the game-over screen opens
 * and time stops; Continue and QuitToMenu restart time before leaving the scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[System.Serializable]
public class Pattern
{
    /// <summary>
    /// Delays in seconds before each successive spawn of a pattern.
    /// </summary>
    public float[] times;
}

public class LevelManager : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private Destruible[] destruiblePrefabs;
    [SerializeField]
    private Scrollable[] scrollablePrefabs;

    [SerializeField]
    private float delayTime = 3f;
    [SerializeField]
    private float spawnTime = 2f;
    [SerializeField]
    private float scrollableSpawnTime = 1f;
    [SerializeField]
    private float speedAdd = 1;
    [SerializeField]
    private float speedAddDelay = 10;

    private float startingSpawnTime = 2;
    private float startingScrollSpeed = 6;

    private Camera cam;

    [SerializeField]
    private GatitoReparador gatoReparador;
    [SerializeField]
    private GatitoCaotico gatoCaotico;

    [SerializeField]
    private float nivelAltura;

    [SerializeField]
    private GameObject gameOverScreen;
    [SerializeField]
    private TextMeshProUGUI gameOverText;
    [SerializeField]
    private TextMeshProUGUI gameOverContinueText;

    [SerializeField]
    private Pattern[] patterns;
    private Pattern curPattern;

    #region Props
    /// <summary>
    /// Current over starting scroll speed; going from 6 to 7 gives about 1.17, which drives
    /// animation and music speed.
    /// </summary>
    public float SpeedRatio { get => scrollManager.ScrollSpeed / startingScrollSpeed; }
    #endregion

    private ScrollManager scrollManager;

    private int lastIndex = 0;
    #endregion

    private enum Gatos { Reparador =0, Caotico = 1}

    private bool ended = false;

    private static LevelManager instance;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = this;

        startingSpawnTime = spawnTime;
        scrollManager = FindObjectOfType<ScrollManager>();
        startingScrollSpeed = scrollManager.ScrollSpeed;

        gameOverScreen.gameObject.SetActive(false);

        cam = Camera.main;

        SetLevelAltura(gatoReparador.transform);
        SetLevelAltura(gatoCaotico.transform);

        InvokeRepeating("IncrementSpeed", speedAddDelay, speedAddDelay);

        InvokeRepeating("SpawnRandomDecoration", scrollableSpawnTime, scrollableSpawnTime);

        Invoke("SpawnRandomPattern", delayTime);
    }

    public static LevelManager Instance { get => instance; }

    private void SpawnRandomDecoration()
    {
        int i = Random.Range(0, scrollablePrefabs.Length);
        // Decorations are registered with the scroll manager here, while Destruible registers
        // itself in its Init.
        ScrollManager.Instance.AddScrollable(Instantiate(scrollablePrefabs[i], new Vector3(cam.orthographicSize * 2, nivelAltura), Quaternion.identity));
    }

    #region Scene Methods
    public void Continue()
    {
        Time.timeScale = 1;
        GameManager.Instance.Continue();
    }
    #endregion

    #region Level Actions
    private void IncrementSpeed()
    {
        scrollManager.ScrollSpeed += speedAdd;
        // Keeps interval times speed constant, so spawn spacing in distance stays the same: with
        // start speed 6 and interval 2, speed 7 gives 6/7*2, about 1.71 seconds.
        spawnTime = (startingScrollSpeed / scrollManager.ScrollSpeed) * startingSpawnTime;
    }
    #endregion

    private void SetLevelAltura(Transform p_t)
    {
        p_t.position = new Vector3(p_t.position.x, nivelAltura, p_t.position.z);
    }

    private void EndGame(Gatos ganador)
    {
        if (ended) { return; }

        MusicManager.Instance.GameOver();
        ended = true;
        gameOverScreen.gameObject.SetActive(true);

        if (GameManager.Instance.IsSecondRound)
        {
            gameOverContinueText.text = "See Results!";
        }
        else
        {
            gameOverContinueText.text = "Change Role!";
        }

        // With timeScale at 0, the Invoke calls and WaitForSeconds spawns stop; the music fade
        // uses unscaled time.
        Time.timeScale = 0;
    }

    public void QuitToMenu()
    {
        GameManager.Instance.Clear();
        Time.timeScale = 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
    }

    private void Update()
    {
        // Checked every frame, and EndGame's ended flag keeps the screen setup to a single run.
        if (gatoReparador.Vidas <= 0)
        {
            EndGame(Gatos.Caotico);
        }
    }

    private void SpawnRandomPattern()
    {
        int i = Random.Range(0, patterns.Length);

        StartCoroutine(PatternSequence(patterns[i]));
    }

    private IEnumerator PatternSequence(Pattern pattern)
    {
        foreach (float time in pattern.times)
        {
            yield return new WaitForSeconds(time);
            SpawnObject();
        }

        // Uses the current spawnTime, so gaps between patterns shrink as speed rises.
        Invoke("SpawnRandomPattern", spawnTime);
    }

    private void SpawnObject()
    {
        int i = lastIndex;

        // Rerolls until the index differs from the previous spawn, and with a single prefab the
        // loop is skipped. Because lastIndex starts at 0, the first spawn is never prefab 0 when
        // there are several.
        while (i == lastIndex && destruiblePrefabs.Length > 1)
        {
            i = Random.Range(0, destruiblePrefabs.Length);
        }

        Instantiate(destruiblePrefabs[i],
        new Vector3(cam.orthographicSize * 2, nivelAltura, 0), Quaternion.identity);

        lastIndex = i;
    }
}
