/*
 * While NeedToSizeUp is set, grows and spins the object each frame with an accelerating speed
 * capped at maxSpeed. Once its scale passes 1.5 it stops, waits briefly in a coroutine, tells the
 * UI manager to advance to the next level and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class SizeUpSpike : MonoBehaviour
{
    private float speed;
    public float StartSpeed;
    public float SpeedIncrease;
    public float maxSpeed;

    public bool NeedToSizeUp;

    private float localScale;
    
    void Start()
    {
        speed = StartSpeed;
    }
    void Update()
    {
        if (NeedToSizeUp)
        {
            
            localScale += speed;
            speed += SpeedIncrease;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
            transform.localPosition = new Vector3(0, -3,10);
            // Rotation follows scale at three full turns per unit of scale, so at 1.5 it has
            // turned 1620 degrees.
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 360*3*localScale));
            transform.localScale = new Vector3(localScale, localScale, localScale);
            if(transform.localScale.x > 1.5f)
            {
                LoadNextLevel();
            }
        }
    }
    
    private void LoadNextLevel()
    {
        NeedToSizeUp = false;
        StartCoroutine(UpdateLevel());
    }

    IEnumerator UpdateLevel()
    {
        yield return new WaitForSeconds(0.0001f);
        GameManager.instance.UiManager.OnNextLevelButtonPressed();
        Destroy(gameObject);
    }
}
