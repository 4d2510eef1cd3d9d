/*
 * Per-frame action flags, one per key, filled by Jugador.
 */
using UnityEngine;

public class InputData
{
    public bool A = false;
    public bool S = false;
    public bool D = false;
    public bool F = false;
}
