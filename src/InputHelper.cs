/*
 * Merges the real touches with one synthetic touch built from the left mouse button, so
 * touch-driven code also works with a mouse.
 */
using UnityEngine;
using System.Collections.Generic;

public static class InputHelper
{
    /// <summary>
    /// Kept between calls so the Moved and Ended phases can measure deltaPosition against the
    /// previous position.
    /// </summary>
    private static TouchCreator lastFakeTouch;

    public static List<Touch> GetTouches()
    {
        List<Touch> finalTouches = new List<Touch>();

        finalTouches.AddRange(Input.touches);

        if (lastFakeTouch == null)
        {
            lastFakeTouch = new TouchCreator();
        }

        // Checked in the order press, release, hold. A press reports Began with zero delta at the
        // cursor.
        if (Input.GetMouseButtonDown(0))
        {
            lastFakeTouch.phase = TouchPhase.Began;
            lastFakeTouch.deltaPosition = new Vector2(0, 0);
            lastFakeTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.fingerId = 0;
        }
        else
        if (Input.GetMouseButtonUp(0))
        {
            lastFakeTouch.phase = TouchPhase.Ended;
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.deltaPosition = pos - lastFakeTouch.position;
            lastFakeTouch.position = pos;
            lastFakeTouch.fingerId = 0;
        }
        else
        if (Input.GetMouseButton(0))
        {
            lastFakeTouch.phase = TouchPhase.Moved;
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.deltaPosition = pos - lastFakeTouch.position;
            lastFakeTouch.position = pos;
            lastFakeTouch.fingerId = 0;
        }
        else
        {
            // When the button is neither pressed, released nor held this frame, the synthetic
            // touch is dropped, so the next press starts fresh.
            lastFakeTouch = null;
        }

        if (lastFakeTouch != null)
        {
            finalTouches.Add(lastFakeTouch.Create());
        }

        return finalTouches;
    }
}
