/*
 * Builds a set of background sprites as children of this object, picking one of two prefab themes
 * at random. Each frame it slides every sprite from a start height toward an end height as targets
 * are killed and the camera climbs between them. SwitchbackGround must run before Update, because
 * it fills the sprite array and both height arrays that Update reads.
 */
using UnityEngine;

public class Background : MonoBehaviour {

    public SpriteRenderer[] BackGroundPrefab;
    public SpriteRenderer[] BackGroundPrefab2;
    SpriteRenderer[] backGroundIngame;
    float[] UP_BG_POS;
    float[] DOWN_BG_POS;
    void Start()
    {
        SwitchbackGround();
    }

    public void SwitchbackGround()
    {
        if(backGroundIngame != null)
        foreach (SpriteRenderer back in backGroundIngame)
        {
                if(back != null)
                Destroy(back);
        } 
        
        // Sized for three sprites, so BackGroundPrefab must hold at most three entries, and
        // BackGroundPrefab2 must hold at least as many because the same index is used for either
        // theme.
        backGroundIngame = new SpriteRenderer[3];

        UP_BG_POS = new float[3];
        DOWN_BG_POS = new float[3];

        // The integer overload excludes the max, so this yields 0 or 1, and 1 selects the second
        // theme.
        int randomTheme = Random.Range(0, 2);

        for (int i = 0; i < BackGroundPrefab.Length; i++)
        {
            backGroundIngame[i] = InstantiateBackGround(i, randomTheme);
            Camera cam = GameManager.instance.cameraManager.MainCamera;
            // Both heights are converted into this object's local space so they match the
            // localPosition written in UpdateBGTexture. One height is the screen bottom raised by
            // the sprite's extents, the other is the screen top lowered by them.
            UP_BG_POS[i] = transform.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(0, 0, 0))  + backGroundIngame[i].bounds.extents).y;
            DOWN_BG_POS[i] = transform.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(0, cam.pixelHeight, 0)) - backGroundIngame[i].bounds.extents).y;
        }

    }

    SpriteRenderer InstantiateBackGround(int index, int secondIndex)
    {
        var background = BackGroundPrefab;

        if (secondIndex == 1)
            background = BackGroundPrefab2;

        var g = Instantiate(background[index]);
        g.transform.SetParent(transform);

        return g;
    }

    void Update()
    {
        for (int i = 0; i < BackGroundPrefab.Length; i++)
        {
            UpdateBGTexture(i);
        }

    }

    /// <summary>
    /// Splits the travel span evenly across the level's targets and subtracts one share per killed
    /// target plus a fraction of a share for the current camera climb.
    /// </summary>
    public void UpdateBGTexture(int index)
    {
        // range bg

        float rangePerTarget = (UP_BG_POS[index] + Mathf.Abs(DOWN_BG_POS[index])) / GameManager.instance._levelManager.GetCurrentTotalTargets();

        Vector3 pos = backGroundIngame[index].transform.localPosition;

        // Example: start height 2, end height -3 and 5 targets give a share of 1. With 2 kills and
        // the camera halfway through its climb, y = 2 - 2 - 0.5 = -0.5.
        pos.y = UP_BG_POS[index] - rangePerTarget * GameManager.instance._levelManager.KilledTargets - rangePerTarget * GameManager.instance.cameraManager.OnGetCameraTranslationPercent();

        backGroundIngame[index].transform.localPosition = pos;
    }

}
