/*
 * Breaks a target into flying pieces. A random broken-target prefab is spawned at the target. Each
 * child piece is pushed by impulses that grow with the current perfect-hit streak, given the
 * target's texture, moved under PartsParent and added to TargetPartsList. When the list exceeds
 * MaxParts, the oldest entries are squeezed. DeliteAllParts marks every tracked piece and empties
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyedPartsManager : MonoBehaviour {

    public GameObject[] DestroyedTarget;
    public List<DestroyedParts> TargetPartsList;
    public Transform PartsParent;
    public int MaxParts;

    void Awake()
    {
        TargetPartsList = new List<DestroyedParts>();
    }

    public GameObject GetRandomDestroyedTarget()
    {
        int poolIndex = Random.Range(0, DestroyedTarget.Length);
        return DestroyedTarget[poolIndex];
    }

    public GameObject GetLastPart()
    {
        // On an empty list the index is -1 and the List indexer throws.
        return TargetPartsList[TargetPartsList.Count - 1].gameObject;
    }

    public void SpawnTargetParts(Transform baseTransform, Texture2D texture, float partsSize)
    {
        TargetPartsList.AddRange( InstantiateTarget(GetRandomDestroyedTarget(), baseTransform, texture, GetRotationImpulse(), GetMoveImpulse(), partsSize));

        // Example: MaxParts 10 and 13 tracked pieces give 3, so the entries at indices 0 to 2, the
        // oldest, are squeezed.
        int squeezeAmount = TargetPartsList.Count - MaxParts;
        if(TargetPartsList.Count > MaxParts)
        {
            for (int i = 0; i < squeezeAmount; i++)
            {
                TargetPartsList[i].Squeeze();
            }
        }
    }
    /// <summary>
    /// Push strength by streak: 0.1, 2 and 7 for streaks of 0 to 2, and 15 for any longer streak,
    /// which makes perfect chains burst harder.
    /// </summary>
    float GetMoveImpulse()
    {
        int perfectHit = GameManager.instance._perfectHitInARow;

        switch (perfectHit)
        {
            case 0:
                return 0.1f;

            case 1:
                return 2f;

            case 2:
                return 7f;

            default:
                return 15f;

        }
    }

    /// <summary>
    /// Spin follows the same streak steps: 0.2, 1 and 2, then 25 from the third perfect hit on.
    /// </summary>
    float GetRotationImpulse()
    {
        int perfectHit = GameManager.instance._perfectHitInARow;

        switch (perfectHit)
        {
            case 0:
                return 0.2f;

            case 1:
                return 1f;

            case 2:
                return 2f;

            default:
                return 25f;

        }
    }

    public DestroyedParts[] InstantiateTarget(GameObject partPrefab, Transform baseTransform, Texture2D texture, float rotationImpulse, float moveImpulse, float partsSize)
    {
        var destroeydParts = Instantiate(partPrefab);
        destroeydParts.transform.position = baseTransform.position;
        destroeydParts.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        destroeydParts.transform.localScale = new Vector3(partsSize, partsSize, partsSize);


        // The count is captured first because reparenting each child below shrinks the live
        // childCount.
        var childCount = destroeydParts.transform.childCount;
        DestroyedParts[] partsArray = new DestroyedParts[destroeydParts.transform.childCount];
        
        for (int i = 0; i < childCount; i++)
        {
            // Index 0 is always the next unprocessed piece, because the previous one was already
            // moved to PartsParent.
            var child = destroeydParts.transform.GetChild(0).GetComponent<DestroyedParts>();
            child.SetBaseScale();
            var rb = child.GetComponent<Rigidbody>();
            bool isLeft = Random.Range(0, 2) == 0 ? true : false; // left or right
            bool isOut = Random.Range(0, 2) == 0 ? true : false; // out or in
            float offset = moveImpulse / 4;
            // Example with moveImpulse 7: the offset is 1.75, so an outward piece gets 8.75 and an
            // inward piece gets 5.25. Left pieces are pushed toward negative x and y, right pieces
            // toward positive.
            float currentImpulse = moveImpulse + (isOut ? offset : -offset);
            rb.AddTorque(new Vector3(0, isLeft ? rotationImpulse : -rotationImpulse), ForceMode.Impulse);
            rb.AddForce(new Vector3(isLeft ? -currentImpulse : currentImpulse, isLeft ? -currentImpulse : currentImpulse), ForceMode.Impulse);
            // Reading material gives this renderer its own material instance, so the texture
            // change does not alter the prefab's shared material.
            child.GetComponent<MeshRenderer>().material.mainTexture = texture;
            child.transform.SetParent(PartsParent);
            
            partsArray[i] = child;
            
        }

        // By now every child has been moved out, so only the empty container is destroyed.
        Destroy(destroeydParts);

        return partsArray;
    }

    /// <summary>
    /// Clearing after marking means these pieces are no longer counted or squeezed by later spawns.
    /// </summary>
    public void DeliteAllParts()
    {
        TargetPartsList.ForEach(part => {
            part.MarkForDestroy();
        });

        TargetPartsList.Clear();

    }
}
