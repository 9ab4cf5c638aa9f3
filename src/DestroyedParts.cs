/*
 * Shrinks a part uniformly over TimeOfSqueeze seconds down to SqueezeFactor of its base size, then
 * unregisters and destroys it. SetBaseScale must run before Squeeze.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyedParts : MonoBehaviour
{
    Vector3 baseScale;
    bool needToSqueeze;
    public float SqueezeFactor;
    public float TimeOfSqueeze;
    public MeshCollider polygonCollider;
    private void Start()
    {
        if (polygonCollider == null)
        {
            polygonCollider = GetComponent<MeshCollider>();
        }
    }

    public void SetBaseScale() 
    {
        baseScale = transform.localScale;
    }

    public void Squeeze()
    {
        needToSqueeze = true;
    }

    public void MarkForDestroy()
    {
        // The collider is disabled right away so the part stops colliding during its 3 second
        // delay before destruction.
        if (polygonCollider != null && polygonCollider.enabled)
        {
            polygonCollider.enabled = false;
        }

        Destroy(gameObject,3f);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        
    }

    public void onSqueezeEnd()
    {
        GameManager.instance._destroyedPartsManager.TargetPartsList.Remove(this);
        Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        if (needToSqueeze)
        {
            Vector3 scale = transform.localScale;
            // Only z is decremented, then copied to x and y, so every axis ends up equal to the
            // shrunk z.
            scale.x = scale.y = scale.z -= GetSqueezeSpeed();
            if (scale.x <= baseScale.x * SqueezeFactor)
            {
                onSqueezeEnd();
                needToSqueeze = false;
            }

            // Destroy is deferred to the end of the frame, so this assignment still runs after
            // onSqueezeEnd.
            transform.localScale = scale;
        }
    }

    private float GetSqueezeSpeed()
    {
        // Per-step decrement: with base x 1, factor 0.5, time 1s and fixedDeltaTime 0.02, it is
        // 0.5/50 = 0.01.
        return (baseScale.x - (baseScale.x * SqueezeFactor)) / (TimeOfSqueeze * (1 / Time.fixedDeltaTime));
    }
}
