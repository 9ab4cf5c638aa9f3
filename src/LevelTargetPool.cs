/*
 * Asset holding a target list, returning any entry uniformly at random. An empty pool throws.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "TargetPool", menuName = "Target Pool", order = 1)]
public class LevelTargetPool : ScriptableObject
{
    public Target[] pool;
    public Target GetRandomElement()
    {
        int poolIndex = Random.Range(0, pool.Length);

        return pool[poolIndex];


    }
}
