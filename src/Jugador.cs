/*
 * Reads one player's button presses each frame into a reused InputData and hands it to the
 * assigned cat. In the second round each player swaps slot, so the players change roles.
 */
using UnityEngine;

public class Jugador : MonoBehaviour
{
    private enum PlayerEnum { First = 0, Second = 1 }

    #region Variables
    [SerializeField]
    private PlayerEnum player;

    [SerializeField]
    private Gatito gato;
    #endregion

    private InputData inputData;

    private void Awake()
    {
        inputData = new InputData();

        if (GameManager.Instance.IsSecondRound)
        {
            player = player == PlayerEnum.First ? PlayerEnum.Second : PlayerEnum.First;
        }
    }

    private void UpdateInput()
    {
        if (gato == null)
        {
            return;
        }

        // GetButtonDown is true only on the frame of the press; the second player's buttons carry
        // a _P2 suffix.
        inputData.A = Input.GetButtonDown("Throw" + (player == PlayerEnum.Second ? "_P2" : string.Empty));
        inputData.S = Input.GetButtonDown("Kick" + (player == PlayerEnum.Second ? "_P2" : string.Empty));
        inputData.D = Input.GetButtonDown("Slide" + (player == PlayerEnum.Second ? "_P2" : string.Empty));
        inputData.F = Input.GetButtonDown("Roll" + (player == PlayerEnum.Second ? "_P2" : string.Empty));

        gato.RecieveInput(inputData);

        Debug.Log(inputData.D);
    }

    private void Update()
    {
        UpdateInput();
    }
}
