/*
 * Models a breakable scrolling object that one cat launches with one of four throw types and the
 * other cat must catch with the matching type. Throw picks a motion: Throw and Kick run
 * FlySequence, which ends by calling Romper, while Slide and Roll break the object at once. Romper
 * and Repair toggle the broken state and swap sprite, tint and animator trigger. The flags here
 * are read by the cats to decide whether a contact or a catch counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Destruible : Scrollable
{
    #region Variables
    //Components
    private Animator animador;
    private SpriteRenderer spriteRenderer;

    //References
    [SerializeField]
    private Sprite spriteNormal;
    [SerializeField]
    private Sprite spriteRoto;

    [SerializeField]
    private float throwTurnSpeed = 45f;
    [SerializeField]
    private float rollSpeed = 360f;

    [SerializeField]
    private float curvatura = 1;
    [SerializeField]
    private Color brokenColor;

    //Props
    private Gatito.ThrowType throwType;

    public Gatito.ThrowType ThrowType { get => throwType; }

    private bool broken = false;
    private bool repaired = false;
    private bool throwed = false;
    private bool gone = false;
    private bool rolling = false;
    #endregion

    #region Props
    public bool Broken { get => broken; }
    public bool Gone { get => gone; set => gone = value; }

    public void Throw(Gatito.ThrowType p_throw)
    {
        throwType = p_throw;

        switch (throwType)
        {
            case Gatito.ThrowType.Throw:
                DoThrow();
                break;
            case Gatito.ThrowType.Kick:
                DoKick();
                break;
            case Gatito.ThrowType.Slide:
                DoSlide();
                break;
            case Gatito.ThrowType.Roll:
                DoRoll();
                break;
        }
    }
    public bool Throwed { get => throwed;}
    public bool Rolling { get => rolling; set => rolling = value; }
    public bool Repaired { get => repaired;}
    #endregion

    public bool Catch(Gatito.ThrowType p_throw)
    {
        if (throwType != p_throw)
        {
            return false;
        }
        return true;
    }

    #region Do Actions
    private void DoThrow()
    {
        throwed = true;

        GatitoReparador gr = FindObjectOfType<GatitoReparador>();
        // Fly time is half the distance to the repairer over the scroll speed; at 12 units and
        // speed 6 that is 1 second.
        float flyTime = Vector3.Distance(transform.position, gr.transform.position) / 2 / ScrollManager.Instance.ScrollSpeed;

        // Target point is as far behind the repairer as the object is in front of it, so the arc
        // overshoots.
        StartCoroutine(FlySequence(gr.transform.position + Vector3.right * -Vector3.Distance(transform.position, gr.transform.position), flyTime));
    }
    private void DoKick()
    {
        throwed = true;

        GatitoReparador gr = FindObjectOfType<GatitoReparador>();
        // Kick uses the whole distance over the scroll speed, so 12 units at speed 6 gives a 2
        // second flight.
        float flyTime = Vector3.Distance(transform.position, gr.transform.position) / ScrollManager.Instance.ScrollSpeed;

        StartCoroutine(FlySequence(gr.transform.position, flyTime ));
    }

    private IEnumerator FlySequence(Vector3 pos, float flyTime)
    {
        float t = 0;

        Vector3 startPos = transform.position;
        float distance = Vector3.Distance(transform.position, pos);

        // Moves leftwards by the straight-line distance to pos whatever its direction, adding a
        // sine bump that peaks at curvatura height when t is 0.5; t can pass 1 on the last frame,
        // so the object ends slightly beyond.
        while(t < 1)
        {
            t += Time.deltaTime / flyTime;
            transform.position = startPos + -Vector3.right * t * distance
                                 + Vector3.up * Mathf.Sin(t * Mathf.PI) * curvatura;
            transform.Rotate(0, 0, throwTurnSpeed * Time.deltaTime);
            yield return null;
        }
        // OnReparar's Romper-then-Repair call stops this coroutine if the object is caught
        // mid-flight.
        Romper();
    }
    private void Update()
    {
        if (rolling)
        {
            // Degrees per second, so the default 360 is one full turn a second.
            transform.Rotate(0, 0, rollSpeed * Time.deltaTime);
        }
    }
    private void DoSlide()
    {
        Romper();
    }
    private void DoRoll()
    {
        // Roll breaks at once and then keeps spinning in Update until the repairer clears Rolling.
        Romper();
        rolling = true;
    }

    #endregion

    #region Normal State Actions
    public void Romper()
    {
        // Repeated calls do nothing, so the animator trigger fires once per break.
        if (broken){ return; }

        broken = true;
        throwed = false;
        animador.SetTrigger("broke");
        spriteRenderer.sprite = spriteRoto;
        spriteRenderer.color = brokenColor;
    }

    public void Repair()
    {
        // Marked repaired even when not broken; the early return then skips the visual reset and
        // StopAllCoroutines.
        repaired = true;
        if (!broken) { return; }

        broken = false;
        throwed = false;
        animador.SetTrigger("repair");
        spriteRenderer.sprite = spriteNormal;
        spriteRenderer.color = Color.white;
        StopAllCoroutines();
    }
    #endregion

    // Use this for initialization
    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        throwType = Gatito.ThrowType.Slide;

        animador = transform.Find("spr").GetComponent<Animator>();
        spriteRenderer = animador.GetComponent<SpriteRenderer>();

        ScrollManager.Instance.AddScrollable(this);

        spriteRenderer.color = Color.white;
    }
}
