/*
 * Refreshes on-screen labels each frame from the GatitoCaotico and GatitoReparador objects found
 * in Awake. It shows lives as bars, GatitoReparador's score and combo, and a whole-second timer
 * advanced by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI vidasGatoReparador, scoreGatoReparador, vidasGatoCaotico, scoreMultGatoReparador, timeGame;

    private GatitoCaotico gatoCaotico;
    private GatitoReparador gatoReparador;
    private int lastCombo;

    private int curTime;

    public int ElapsedTime { get { return curTime; } }

    private void Awake()
    {
        gatoCaotico = FindObjectOfType<GatitoCaotico>();
        gatoReparador = FindObjectOfType<GatitoReparador>();

        StartCoroutine(TimeSequence());
    }

    IEnumerator TimeSequence()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // Counts whole seconds of scaled time for as long as the coroutine runs; ElapsedTime
            // exposes the count.
            curTime += 1;
        }
    }

    private void UpdateLives(TextMeshProUGUI ui, int lives)
    {
        if (ui != null)
        {
            string s = "";
            // One "|" per life, so 3 lives shows "|||" and zero or fewer lives leaves the label
            // empty.
            for(int i = 0; i < lives; i++)
            {
                s += "|";
            }
            ui.text = s;
        }
    }

    private void Update()
    {
        if (gatoCaotico != null)
        {
            UpdateLives(vidasGatoCaotico, gatoCaotico.Vidas);
        }

        if(gatoReparador != null) 
        {
            UpdateLives(vidasGatoReparador, gatoReparador.Vidas);

            // The score is padded to six digits, so 42 shows as "Score : 000042".
            scoreGatoReparador.text = "Score : " + gatoReparador.Score.ToString("000000");
            scoreMultGatoReparador.text = "x" + gatoReparador.Combo;
            scoreMultGatoReparador.gameObject.SetActive(gatoReparador.Combo > 0);

            // Any change in combo, up or down, fires the trigger; lastCombo starts at 0, so the
            // first nonzero combo fires it too.
            if(lastCombo != gatoReparador.Combo)
            {
                scoreMultGatoReparador.GetComponent<Animator>().SetTrigger("gain");
            }
            lastCombo = gatoReparador.Combo;
        }

        timeGame.text = "Time : " + curTime.ToString("0000");
    }
}
