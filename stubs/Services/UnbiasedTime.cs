// Stand-in for the UnbiasedTime plugin (a clock the player cannot cheat): the system clock.
using System;

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();

    public DateTime Now() { return DateTime.Now; }
}
