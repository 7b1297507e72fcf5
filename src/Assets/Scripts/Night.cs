/*
 * A serializable list of the enemy waves that make up one night.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Night
{
	public List<EnemyWave> waves;
}
