/*
 * A plain holder of three public fields, defaulting to zero and false.
 */
using UnityEngine;

public class FightEndData
{
	public int loopWave = 0;
	public int loopUseTime = 0;
	public bool isSkip=false;
}
