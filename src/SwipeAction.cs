/*
 * A plain record of one swipe: its direction, positions, timing and distances, with a readable
 * summary.
 */
using UnityEngine;

public struct SwipeAction
{
    public SwipeDirection direction;
    public Vector2 rawDirection;
    public Vector2 startPosition;
    public Vector2 endPosition;
    public Vector2 delta;
    public float startTime;
    public float endTime;
    public float duration;
    public bool longPress;
    public float distance;
    public float longestDistance;

    public override string ToString()
    {
        // Placeholder {3} prints rawDirection under the Delta label, and {5} prints delta as
        // LastDelta.
        return string.Format("[SwipeAction: {0}, From {1}, To {2}, Delta {3}, LastDelta {5}, Time {4:0.00}s]", direction, startPosition, endPosition, rawDirection, duration, delta);
    }
}
