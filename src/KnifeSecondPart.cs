/*
 * Second knife collider: while the parent knife flies, touching an object named DeathZone,
 * DoublePoint or MainZone stops the flight and hands the first contact to GameManager.
 */
using UnityEngine;

public class KnifeSecondPart : MonoBehaviour
{
    Knife mainPart;
    private void Awake()
    {
        mainPart = GetComponentInParent<Knife>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        string name = collision.gameObject.name;

        if(mainPart._isFlying)
        {
            if (name == "DeathZone" || name == "DoublePoint" || name == "MainZone")
            {
                mainPart._isFlying = false;
               GameManager.instance.OnKnifeFullInTarget(collision.GetContact(0));
            }
        }
    }
}
