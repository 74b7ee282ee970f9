/// <summary>
/// Four swipe directions, plus None as the enum's default value.
/// </summary>
public enum SwipeDirection { None, Left, Right, Up, Down }
