/*
 * Plain data holder pairing a player with a rate and a level range.
 */
using UnityEngine;

public class HelperData
{
    public float rate;
    public int maxLevel;
    public int minLevel;
    public BasePlayer player;
}
