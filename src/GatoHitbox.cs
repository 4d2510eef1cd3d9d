/*
 * Relays enabled Destruible objects entering this trigger to the parent cat's Warn, so a Gatito
 * must sit on the parent.
 */
using UnityEngine;

public class GatoHitbox : MonoBehaviour
{
	private Gatito gato;

	private void OnTriggerEnter2D(Collider2D col)
	{
		Destruible d = col.GetComponent<Destruible>();

		if (d == null)
		{
			return;
		}

		if (!d.enabled)
		{
			return;
		}

		gato.Warn(d);
	}
    private void Awake()
    {
		gato = transform.parent.GetComponent<Gatito>();
    }
}
