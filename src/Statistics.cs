/*
 * Holds one shared static instance with current and total level counts, both starting at zero.
 */
using UnityEngine;

public class Statistics 
{
    public static Statistics instance = new Statistics();

    public Statistics()
    {
        currLevel = 0;
        totalLevel = 0;
    }
    public int currLevel { get; set; }
    public int totalLevel { get; set; }
}
