/*
 * Scrolls the Scrollable objects in its list to the left each frame at a shared speed, destroys
 * those that pass a left edge set by the camera, and snaps the background back to its start once
 * it has moved a set distance. Awake gathers the scene's Scrollable objects, records where the
 * background starts and measures its width; Update then drives ScrollUpdate. Other code reaches it
 * through the static Instance to add or remove objects and to change the speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollManager : MonoBehaviour
{
    private List<Scrollable> scrollObjects = new List<Scrollable>();
    [SerializeField]
    private float scrollSpeed;
    [SerializeField]
    private Scrollable bgScroll;
    private Camera cam;
    private float bgScrollDistance, bgScrollCurrent;
    private Vector2 bgStartPos;

    private static ScrollManager instance;

    private void Awake()
    {
        if (instance != null)
        {
            // A newer manager replaces the old one; Destroy here removes only the old component,
            // not its GameObject.
            Destroy(instance);
        }
        instance = this;

        bgStartPos = bgScroll.transform.position;

        scrollObjects = FindScrollObjects();
        // This halved width is halved again in ScrollUpdate, so a 40-unit background gives
        // bgScrollDistance 20 and loops after 10 units.
        CalculateBGBounds(out bgScrollDistance);
        bgScrollDistance /= 2f;

        cam = Camera.main;
    }

    public void AddScrollable(Scrollable p_scroll)
    {
        scrollObjects.Add(p_scroll);
    }

    public void RemoveScrollable(Scrollable p_scroll)
    {
        scrollObjects.Remove(p_scroll);
        // The object is destroyed as well, so callers must not use p_scroll afterwards.
        Destroy(p_scroll.gameObject);
    }

    public static ScrollManager Instance { get { return instance; } }
    public float ScrollSpeed { get { return scrollSpeed; } set { scrollSpeed = value; } }

    // Calculates the overall length of the pieces that make up the background
    private void CalculateBGBounds(out float bounds)
    {
        bounds = 0;
        SpriteRenderer[] bgParts = bgScroll.GetComponentsInChildren<SpriteRenderer>();

        foreach (var part in bgParts)
        {
            bounds += part.bounds.size.x;
        }
    }

    private List<Scrollable> FindScrollObjects()
    {
        return new List<Scrollable>(FindObjectsOfType<Scrollable>());
    }

    void Update()
    {
        ScrollUpdate();
    }

    // Used for debug, feel free to remove this
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The box runs from the background's position to bgScrollDistance/2 on its right, which is
        // the distance moved before ResetBG.
        Gizmos.DrawWireCube(bgScroll.transform.position + Vector3.right * (bgScrollDistance / 4), new Vector3(bgScrollDistance / 2f, 1, 1));
    }

    // Return background to point zero
    private void ResetBG()
    {
        bgScroll.transform.position = bgStartPos;
        bgScrollCurrent = 0;
    }

    // Moves all scene objects to the left
    private void ScrollUpdate()
    {
        // Update all scenary objects scroll
        for (int i = 0; i < scrollObjects.Count; i++)
        {
            scrollObjects[i].Move(Vector3.left * Time.deltaTime * scrollSpeed);
            // With orthographicSize 5 the cutoff is x = -10; the background is exempt because it
            // is looped rather than removed.
            if(scrollObjects[i].transform.position.x <= -cam.orthographicSize*2 && scrollObjects[i] != bgScroll)
            {
                RemoveScrollable(scrollObjects[i]);
                // Removal shifts the next item into index i, so stepping back keeps that item from
                // being skipped.
                i--;
            }
        }

        // Loops the background once it has scrolled far enough
        bgScrollCurrent += scrollSpeed * Time.deltaTime;
        if (bgScrollCurrent >= bgScrollDistance / 2)
        {
            ResetBG();
        }
    }
}
