/*
 * A scene-level sound singleton. It plays random throw and catch effects and raises the music
 * pitch with game speed each frame. On game over it fades the music out and plays the game-over
 * clip instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource fxSource;

    [SerializeField]
    private AudioClip[] throwSounds;
    [SerializeField]
    private AudioClip[] catchSounds;
    [SerializeField]
    private AudioClip gameOverSound;

    [SerializeField]
    private float maxPitch = 1.33f;
    [SerializeField]
    private float pitchPerSpeed = 0.1f;

    private static MusicManager instance;
    private float defMusicVolume;
    #endregion

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = this;
        defMusicVolume = musicSource.volume;
    }

    public static MusicManager Instance { get => instance; }

    public void GameOver()
    {
        StartCoroutine(GameOverSequence());
    }

    private IEnumerator GameOverSequence()
    {
        float t = 0;

        while(t < 1f)
        {
            // Unscaled time lets the one-second fade run while the game is paused at timeScale 0.
            t += Time.unscaledDeltaTime;
            musicSource.volume = Mathf.Lerp(defMusicVolume, 0, t);
            yield return null;
        }

        musicSource.volume = 1f;

        musicSource.pitch = 0.5f;
        musicSource.clip = gameOverSound;
        musicSource.loop = false;
        musicSource.Play();
    }

    #region SFX
    public void PlayCatchSound()
    {
        // Random.Range with ints excludes the upper bound, so any clip in the array can be chosen.
        fxSource.PlayOneShot(catchSounds[Random.Range(0, catchSounds.Length)]);
    }

    public void PlayThrowSound()
    {
        fxSource.PlayOneShot(throwSounds[Random.Range(0, throwSounds.Length)]);
    }
    #endregion

    private void Update()
    {
        // The game-over clip keeps the lowered pitch that GameOverSequence gives it.
        if (musicSource.clip == gameOverSound)
        {
            return;
        }

        // Pitch is 0.1 times the speed ratio plus 0.4, held between 1 and maxPitch; with the
        // defaults it stays at 1 until the ratio passes 6.
        musicSource.pitch = Mathf.Clamp((pitchPerSpeed * LevelManager.Instance.SpeedRatio) + 0.4f, 1, maxPitch);
    }
}
