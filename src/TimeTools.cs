/*
 * Formats a millisecond count as HH:mm:ss, so 3,725,000 becomes 01:02:05; whole days drop out of
 * the hours.
 */
using UnityEngine;
using System;
public class TimeTools
{
    public static string ConvoteTime(int timeCount)
    {
        TimeSpan timeSpan = new TimeSpan(0, 0, (timeCount / 1000));
        return (timeSpan.Hours.ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0'));
    }
}
