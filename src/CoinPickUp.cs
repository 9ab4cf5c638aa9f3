/*
 * On any collision or trigger contact, destroys objects on layer 8 and first removes their
 * DestroyedParts from the shared manager's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinPickUp : MonoBehaviour
{
    private void OnCollisionEnter(Collision other)
    {
        CheckCollision(other.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        CheckCollision(other.gameObject);
    }

    public void CheckCollision(GameObject target)
    {
        if (target.layer == 8)
        {
            // The entry is removed before Destroy so the list does not keep a reference to a
            // destroyed part.
            GameManager.instance._destroyedPartsManager.TargetPartsList.Remove(
                target.GetComponent<DestroyedParts>());
            Destroy(target);
        }
    }
}
