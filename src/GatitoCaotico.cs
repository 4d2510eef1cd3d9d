/*
 * The chaotic cat: each action key launches the currently targeted object with a throw type. An
 * intact, unthrown object touching its trigger costs a life, breaks the object and flashes the cat
 * red.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GatitoCaotico : Gatito
{
	[SerializeField]
	private float hittedTime = 0.5f;

    public override void InputA()
	{
		// base.InputA starts the cooldown first and Tirar then clears it, so only a press with no
		// valid target leaves the cat on cooldown.
		if (!CanInput()) { return; }
		base.InputA();

		if (currentDestruible != null)
		{
			Tirar(currentDestruible, ThrowType.Throw);
		}
	}
	public override void InputS() 
	{
		if (!CanInput()) { return; }
		base.InputS();

		if (currentDestruible != null)
		{
			Tirar(currentDestruible, ThrowType.Kick);
		}
	}
	public override void InputD() 
	{
		if (!CanInput()) { return; }
		base.InputD();

		if (currentDestruible != null)
		{
			Tirar(currentDestruible, ThrowType.Slide);
		}
	}
	public override void InputF() 
	{
		if (!CanInput()) { return; }
		base.InputF();

		if (currentDestruible != null)
		{
			Tirar(currentDestruible, ThrowType.Roll);
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		Destruible d = col.GetComponent<Destruible>();

		if (d == null)
		{
			return;
		}

		// Disabled objects are parked by the repairer and are ignored here.
		if (!d.enabled)
		{
			return;
		}

		if (d.Broken)
		{
			return;
		}

		if (d.Throwed)
		{
			return;
		}

		currentDestruible = null;
		OnLostDestruible(d);
	}

	public override void OnLostDestruible(Destruible p_destruible)
	{
		base.OnLostDestruible(p_destruible);

		p_destruible.Romper();
		currentDestruible = null;

		StartCoroutine(HittedSequence());
	}
	private IEnumerator HittedSequence()
	{
		spriteRenderer.color = Color.red;
		// WaitForSeconds uses scaled time, so the red tint holds while the game is paused.
		yield return new WaitForSeconds(hittedTime);
		spriteRenderer.color = Color.white;
	}

	public void Tirar(Destruible p_destruible, ThrowType p_throw)
	{
		if (p_destruible == null)
		{
			return;
		}

		if (!p_destruible.enabled)
		{
			return;
		}

		if (p_destruible.Throwed)
		{
			return;
		}

		// Plays the animator state named after the throw type from its start.
		animador.Play(p_throw.ToString(), 0, 0);
		MusicManager.Instance.PlayThrowSound();
		p_destruible.Throw(p_throw);
		currentCooldown = 0;
		currentDestruible = null;

		OnTirar();
	}

	private void OnTirar()
	{
		warningObject.SetActive(false);
	}
}
