/*
 * Follows one finger from InputHelper's touch list. That finger's Began starts a fresh
 * SwipeAction, and each frame the finger is seen updates positions, duration and farthest distance
 * and reports them through getStatus. Ended or Canceled hands the action to Fin, which calls onTap
 * or onLongPress if the finger never went distanciaTap from its start, and otherwise sets a
 * direction and calls onSwipe.
 */
using System.Collections.Generic;
using UnityEngine;

// Follows the first touch and tells taps, long presses and swipes apart.
public class SwipeManager : MonoBehaviour
{
    public static SwipeManager instance;
    public float distanciaTap = 40f;
    public float tiempoLongPress = 0.5f;

    public event System.Action<SwipeAction> getStatus, onTap, onSwipe, onLongPress;

    SwipeAction action;
    int finger = -1;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        List<Touch> touches = InputHelper.GetTouches();
        // Stops tracking a finger that left the list without an Ended or Canceled phase, so a new
        // touch can be taken.
        if (!touches.Exists(t => t.fingerId == finger))
            finger = -1;
        foreach (Touch touch in touches)
        {
            // While a finger is tracked, another finger's Began is ignored.
            if (touch.phase == TouchPhase.Began && (finger < 0 || finger == touch.fingerId))
            {
                finger = touch.fingerId;
                action = new SwipeAction();
                action.startPosition = touch.position;
                action.startTime = Time.time;
            }
            if (touch.fingerId != finger)
                continue;
            action.endPosition = touch.position;
            action.delta = touch.deltaPosition;
            action.endTime = Time.time;
            action.duration = action.endTime - action.startTime;
            action.rawDirection = action.endPosition - action.startPosition;
            action.distance = action.rawDirection.magnitude;
            // Kept as a maximum so that a finger that moves away and comes back is not taken for a
            // tap.
            action.longestDistance = Mathf.Max(action.longestDistance, action.distance);
            if (getStatus != null)
                getStatus(action);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                finger = -1;
                Fin();
            }
        }
    }

    void Fin()
    {
        if (action.longestDistance < distanciaTap)
        {
            action.longPress = action.duration >= tiempoLongPress;
            System.Action<SwipeAction> evento = action.longPress ? onLongPress : onTap;
            if (evento != null)
                evento(action);
            return;
        }
        Vector2 d = action.rawDirection;
        // Ties go horizontal: a drag of (30, -30) is about 42 long, past a tap distance of 40, and
        // becomes Right.
        if (Mathf.Abs(d.x) >= Mathf.Abs(d.y))
            action.direction = d.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
        else
            action.direction = d.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
        if (onSwipe != null)
            onSwipe(action);
    }
}
