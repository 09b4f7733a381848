/*
 * Pairs a balloon object with an integer score.
 */
using UnityEngine;

public class ArcheryBalloonData 
{
    public ArcheryBalloon balloon;
    public int score;     
}
