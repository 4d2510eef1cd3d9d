/*
 * The repairing cat. Each frame it scans ahead for the first unrepaired object and warns about it.
 * A key press whose throw type matches how that object was thrown starts a catch, which completes
 * once the object comes within catchDistance. A completed catch repairs the object, raises the
 * combo multiplier and score, and parks the object at repairedPoint for repairTime. An unrepaired
 * object reaching its trigger costs a life, resets the combo and starts a lostTime grace period
 * during which further contacts cost nothing.
 */
using System.Collections;
using UnityEngine;

public class GatitoReparador : Gatito
{
	#region Variables
	[SerializeField]
	private Transform repairedPoint;
	[SerializeField]
	private GameObject check;

	[SerializeField]
	private float repairTime = 0.5f;
	[SerializeField]
	private float catchDistance = 1.5f;
	[SerializeField]
	private int scoreGain = 100;

	[SerializeField]
	private float lostTime = 2f;
	private bool losted = false;

	[SerializeField]
	private float warnDistance = 5f;

	private bool catching = false;

	private int score = 0;
	#endregion

	public override void InputA()
	{
		if (!CanInput()) { return; }
		base.InputA();

		if (currentDestruible != null)
		{
			Reparar(currentDestruible, ThrowType.Throw);
		}
	}
	public override void InputS() 
	{
		if (!CanInput()) { return; }
		base.InputS();

		if (currentDestruible != null)
		{
			Reparar(currentDestruible, ThrowType.Kick);
		}
	}

	#region Props
	public int Score { get => score; }
	#endregion

	private int scoreMult = 0;
	public override void InputD() 
	{
		if (!CanInput()) { return; }
		base.InputD();

		if (currentDestruible != null)
		{
			Reparar(currentDestruible, ThrowType.Slide);
		}
	}
	public override void InputF()
	{
		if (!CanInput()) { return; }
		base.InputF();

		if (currentDestruible != null)
		{
			Reparar(currentDestruible, ThrowType.Roll);
		}
	}

	#region RayCast
	protected override void GatoUpdate()
    {
		base.GatoUpdate();

		if (!CanInput()) { return; }

		// A box 0.025 wide and 25 tall, cast right for warnDistance, so it covers a tall band in
		// front of the cat.
		RaycastHit2D[] hits = Physics2D.BoxCastAll(transform.position + Vector3.right * 0.025f, new Vector3(0.025f,25,1), 0, Vector2.right, warnDistance);

		foreach (RaycastHit2D hit in hits)
		{
			Destruible d = hit.collider.GetComponent<Destruible>();

			if (d != null)
			{
				// Takes the first unrepaired object and warns about it unless it is already the
				// target.
				if (!d.Repaired)
				{
					if (d != currentDestruible)
					{
						currentDestruible = d;
						Warn(d);
					}
					break;
				}
			}
		}

		// Clears the warning only when nothing at all was hit; hits on other colliders leave the
		// current target in place.
		if (hits.Length == 0)
		{
			UnWarn();
        }
    }
    #endregion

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

		if (d.Repaired)
		{
			return;
		}

		// During the grace period, contacts only hide the warning.
		if (losted)
		{
			warningObject.gameObject.SetActive(false);
			return;
		}

		currentDestruible = null;
		losted = true;
		Invoke("EndLost", lostTime);
        spriteRenderer.color = Color.red;
		OnLostDestruible(d);
	}

	private void EndLost()
    {
		losted = false;
		spriteRenderer.color = Color.white;
	}

	#region Actions Events
	public override void OnLostDestruible(Destruible p_destruible)
	{
		base.OnLostDestruible(p_destruible);

		p_destruible.Gone = true;
		check.gameObject.SetActive(false);
		scoreMult = 0;
		currentDestruible = null;
		catching = false;
	}

	public void Reparar(Destruible p_destruible, ThrowType p_throw)
	{
		if (p_destruible == null)
		{
			return;
		}

		if (!p_destruible.enabled)
		{
			return;
		}

		if (p_destruible.Gone)
		{
			return;
		}

		if (currentDestruible != p_destruible)
		{
			return;
		}

		if (p_destruible.Catch(p_throw))
		{
			StartCoroutine(PrepareCatchSequence(p_destruible, p_throw));
		}
	}

	private IEnumerator PrepareCatchSequence(Destruible p_destruible, ThrowType p_throw)
	{
		if (p_destruible != null)
		{
			check.gameObject.SetActive(true);
			catching = true;

			animador.Play(p_throw.ToString(), 0, 0);

			// Waits for the object's x to come within catchDistance of the cat; if it already is,
			// the catch completes in the same frame as the key press.
			while (p_destruible.transform.position.x > transform.position.x + catchDistance)
			{
				yield return null;
			}

			animador.Play("Catch", 0, 0);
			OnReparar(p_destruible);
		}
	}

	#region Prop
	public int Combo { get => scoreMult; }
	#endregion

	private void OnReparar(Destruible p_destruible)
	{
		if (p_destruible == null)
		{
			return;
		}
		warningObject.gameObject.SetActive(false);
		// Romper first makes the object count as broken, so Repair passes its guard, restores
		// sprite and tint, and stops any flight coroutine.
		p_destruible.Romper();
		p_destruible.Repair();
		check.gameObject.SetActive(false);

		MusicManager.Instance.PlayCatchSound();
		animador.Play("Catch", 0, 0);
		EndLost();

		scoreMult++;
		// The multiplier rises before use: with scoreGain 100, successive catches add 100, 200 and
		// 300, for 600 in total.
		score += scoreGain * scoreMult;
		currentCooldown = 0;

		StartCoroutine(RepairedObject(p_destruible));
		catching = false;
	}

	private IEnumerator RepairedObject(Destruible p_destruible)
	{
		Transform destruible = p_destruible.transform;
		// Disabling it stops Scrollable.Move from moving it and makes every trigger handler skip
		// it while it is parked.
		p_destruible.enabled = false;
		destruible.position = repairedPoint.position;
		destruible.rotation = Quaternion.identity;
		p_destruible.Rolling = false;

		destruible.SetParent(repairedPoint);

		yield return new WaitForSeconds(repairTime);

		// Gone makes later Reparar calls return early; Repaired, already set, keeps the scan and
		// the trigger from reacting.
		p_destruible.Gone = true;
		destruible.SetParent(null);
		destruible.position = transform.position;
		p_destruible.enabled = true;
	}
	#endregion
}
