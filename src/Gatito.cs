/*
 * Shared behaviour for both cats. Input arrives once per frame through RecieveInput, and
 * ProcessInput calls the A, S, D and F handlers in that order for every pressed flag. Each base
 * handler starts the catch cooldown and hides the warning. GatoUpdate counts that cooldown down,
 * and CanInput blocks actions while it is positive. Warn and UnWarn set the object the cat is
 * currently targeting.
 */
using UnityEngine;

public class Gatito : MonoBehaviour
{
	/// <summary>
	/// Subclasses pass these names to Animator.Play, so each needs an animation state of the same
	/// name.
	/// </summary>
	public enum ThrowType
	{
		Throw = 0, Kick = 1, Slide = 2, Roll = 3
	}

	#region Variables
	#region Cooldown Managing
	[SerializeField]
	protected GameObject warningObject;
	protected float currentCooldown = 0f;
	#endregion

	[SerializeField]
	protected float catchCooldown = 0.5f;

	protected InputData inputData;

	protected Destruible currentDestruible;

	protected SpriteRenderer spriteRenderer;

	[SerializeField]
	protected Animator animador;

	//Life Management
	[SerializeField]
	protected int vidas = 3;
	#endregion

	public void RecieveInput(InputData p_input)
    {
		if (p_input == null) { return; }

		inputData = p_input;
        ProcessInput();
    }

	#region Props
	public int Vidas { get => vidas; }
	#endregion

	#region Warning
	public void UnWarn()
    {
		currentDestruible = null;
		warningObject.gameObject.SetActive(false);
    }
	#endregion

    private void Awake()
    {
		spriteRenderer = transform.Find("spr").GetComponent<SpriteRenderer>();
    }

	private void Update()
	{
		GatoUpdate();
	}

	public void Warn(Destruible des)
	{
		warningObject.SetActive(true);
		currentDestruible = des;
	}

	public virtual void OnLostDestruible(Destruible p_destruible) 
	{
		// Each lost object costs one life; LevelManager ends the game once the repairer reaches
		// zero.
		--vidas;
		warningObject.gameObject.SetActive(false);
	}

	#region Method Overloads
	protected virtual void GatoUpdate()
	{
		if (currentCooldown > 0)
		{
			currentCooldown -= Time.deltaTime;
		}

		if (currentCooldown <= 0)
		{
			// Clamps the overshoot, so a cooldown left at -0.01 after a frame becomes 0.
			currentCooldown = 0f;
		}

		animador.SetFloat("speedMult", LevelManager.Instance.SpeedRatio);
	}

	private void ProcessInput()
    {
		if (inputData.A) { InputA(); }
		if (inputData.S) { InputS(); }
		if (inputData.D) { InputD(); }
		if (inputData.F) { InputF(); }
    }

	protected void StartCooldown()
    {
		currentCooldown = catchCooldown;
		warningObject.SetActive(false);
	}
	#endregion

	#region Game Actions
	public bool CanInput()
    {
		if (currentCooldown > 0)
		{
			return false;
		}
		return true;
    }

	public virtual void InputA() { StartCooldown(); }

	public virtual void InputS() { StartCooldown(); }

	public virtual void InputD() { StartCooldown(); }

	public virtual void InputF() { StartCooldown(); }
	#endregion
}
