/*
 * Integer value clamped between 0 and Max. + and - change the object itself and return it.
 */
using System;

public class Stat
{
    public int Max;
    public int Current;

    /// <summary>
    /// The one-argument form starts full, so Stat(3) is 3 of 3.
    /// </summary>
    public Stat(int current) : this(current, current){}

    public Stat(int current, int max)
    {
        Current = current;
        Max = max;
    }

    private Stat Add(int value)
    {
        // For example, Current 2 with Max 3 plus 5 gives 3.
        Current = Math.Min(Current + value, Max);
        return this;
    }

    private Stat Sub(int value)
    {
        Current = Math.Max(Current - value, 0);
        return this;
    }

    public static Stat operator +(Stat stat, int value)
    {
        return stat.Add(value);
    }

    public static Stat operator -(Stat stat, int value)
    {
        return stat.Sub(value);
    }
}
