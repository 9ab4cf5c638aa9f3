/*
 * Controls one knife through its phases. After TranslateToSide, Update slides it toward its side,
 * spins it and raises it to the camera goal. Throw then switches it to flying straight toward the
 * center. Both trigger and collision contacts funnel into CheckCollision, which reports the hit
 * kind to GameManager. MarkOnDestroy releases the physics and flings the knife away before it is
 * destroyed. Perfect-hit effects are shown through the Animator and a list of effect objects.
 */
using UnityEngine;

public class Knife : MonoBehaviour
{
    public bool _updateSide;
    public GameManager.Side Side;
    private float _rotationZ;

    private Vector3 _startPosition;

    public bool _isFlying;
    public bool _isChechCollision;

    public GameObject[] PerfectEffects;
    public float RotationTurnover;
    private float TotalRotation;
    private Animator _animator;

    bool _isThrown;

    void Start()
    {
        _animator = GetComponent<Animator>();
        DisableAllEffects();
        // Full spin in degrees. For example, RotationTurnover 2 gives 900.
        TotalRotation = 180 + RotationTurnover * 360;
    }

    public void OnPerfectHit(int perfectHit)
    {
        DisableAllEffects();
        // The hit number is offset by one because DisableAllEffects uses 0 for no hit.
        _animator.SetInteger("HitNumber", perfectHit + 1);
        _animator.SetTrigger("playSpark");
        
        // Streaks longer than the effect list reuse its last effect.
        if(perfectHit >= PerfectEffects.Length)
        {
            PerfectEffects[PerfectEffects.Length - 1].SetActive(true);
            return;
        }
        PerfectEffects[perfectHit].SetActive(true);

    }



    public void DisableAllEffects()
    {
        _animator.SetInteger("HitNumber", 0);
        foreach (var eff in PerfectEffects)
        {
            if (eff.activeInHierarchy)
            {
                eff.SetActive(false);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        CheckCollision(collision.gameObject.tag, collision.transform.position);
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        CheckCollision(collision.gameObject.tag, collision.contacts[0].point);
    }


    public void TranslateToSide(GameManager.Side side)
    {
        Side = side;
        _updateSide = true;
        // Resetting this re-arms Throw for the new position.
        _isThrown = false;
    }

    public void MarkOnDestroy(bool isDeath)
    {   
        _isFlying = false;
        _isChechCollision = false;
        DisableAllEffects();
        var rb = gameObject.GetComponent<Rigidbody2D>();
        // With the constraints cleared, the knife is spun and pushed away from its side, then
        // falls under gravity. Its first child is removed at once and the whole object is
        // destroyed after 7 seconds.
        rb.constraints = RigidbodyConstraints2D.None;
        var torque = Random.Range(1f, 2f);
        if (Side == GameManager.Side.Right) torque = -torque;
        rb.AddTorque(torque, ForceMode2D.Impulse);
        var xForce = Random.Range(1f, 2f);
        if (Side == GameManager.Side.Left) xForce = -xForce;
        rb.AddForce(new Vector2(xForce, 0), ForceMode2D.Impulse);
        gameObject.layer = 8;
        rb.gravityScale = 1;
        Destroy(gameObject.transform.GetChild(0).gameObject);
        Destroy(gameObject,7);
        transform.SetParent(GameManager.instance._destroyedPartsManager.PartsParent);


    }

    void Update()
    {
        if (_updateSide)
        {
            Vector3 pos = transform.position;
            bool timeToBreak = false;

            // -1.8 offset from center for smooth pop up
            if (Side == GameManager.Side.Left)
            {
                // The x goal is -1.8 plus the absolute offset, for example -1.5 for an offset of
                // 0.3. The knife steps one speed unit per frame toward it with no snapping.
                if (pos.x > -1.8f + Mathf.Abs(GameManager.instance.CurrentKnifeXPosTranslate))
                    pos.x -= GameManager.instance.KnifeAnimBetweenTargetsSpeed;
                else
                    pos.x += GameManager.instance.KnifeAnimBetweenTargetsSpeed;


                transform.position = pos;


                // A left-side knife spins up to TotalRotation, while a right-side knife spins back
                // down to 0.
                if (_rotationZ < TotalRotation)
                    _rotationZ += GetKnifeRotationSpeed();

                if (_rotationZ >= TotalRotation)
                {
                    _rotationZ = TotalRotation;
                    timeToBreak = true;
                }
            }
            else
            {
                if (pos.x < 1.8f - Mathf.Abs(GameManager.instance.CurrentKnifeXPosTranslate))
                    pos.x += GameManager.instance.KnifeAnimBetweenTargetsSpeed;
                else
                    pos.x -= GameManager.instance.KnifeAnimBetweenTargetsSpeed;



                transform.position = pos;

                if (_rotationZ > 0)
                {
                    _rotationZ -= GetKnifeRotationSpeed();
                }

                if (_rotationZ <= 0)
                {
                    timeToBreak = true;
                    _rotationZ = 0;
                }
            }


            transform.rotation = Quaternion.Euler(new Vector3(0, 0, _rotationZ));

            // The knife rises CamHeight*speed per frame, which is never slower than the camera's
            // step, since the camera also multiplies by a slowdown of at most 1.
            if (pos.y < GameManager.instance.cameraManager.GetCurrentCameraTranslate()) // translating y from knife throw point
            {
                pos.y += GetKnifeYTranslateSpeed();
            }

            if (pos.y >= GameManager.instance.cameraManager.GetCurrentCameraTranslate())
            {
                pos.y = GameManager.instance.cameraManager.GetCurrentCameraTranslate();
                // Side movement ends only once both the spin and the rise have finished.
                if (timeToBreak)
                    _updateSide = false;
            }
            transform.position = pos;
        }


        if (_isFlying)
        {
            // The sign flips the direction: a left knife travels right and a right knife travels
            // left, both toward the center.
            transform.position += Vector3.left * GameManager.instance.KnifeThrowSpeed * (Side == GameManager.Side.Left ? -1 : 1);
        }

    }

    public void Throw()
    {
        if (!_isThrown)
        {
            _isFlying = true;
            _updateSide = false;
            _isChechCollision = true;
            _isThrown = true;
        }
            
    }

    /// <summary>
    /// The spin finishes in 1/speed frames. For example, speed 0.05 takes 20 frames.
    /// </summary>
    public float GetKnifeRotationSpeed()
    {
        return TotalRotation * GameManager.instance.KnifeAnimBetweenTargetsSpeed; // player speed to smoth lerp rotation
    }

    public float GetKnifeYTranslateSpeed()
    {
        return GameManager.instance.cameraManager.CamHeight * GameManager.instance.KnifeAnimBetweenTargetsSpeed; // player speed to smoth lerp position y translate
    }

    public void CheckCollision(string tag, Vector3 pos)
    {
        // Contacts are ignored outside play or once this throw's hit has already been reported.
        if (!GameManager.instance.IsGameInProgress || !_isChechCollision)
            return;

        switch (tag)
        {
            case "DeathTag":
                GameManager.instance.OnKnifeHitVoid(pos);
                break;
            case "DoublePoint":
                GameManager.instance.OnKnifeHitTarget(true, false);
                break;
            case "SecondDoublePoint":
                GameManager.instance.OnKnifeHitTarget(true, true);
                break;
            case "MainZone":
                GameManager.instance.OnKnifeHitTarget(false, false);
                break;
            case "Coin":
                GameManager.instance.GetCurrentTarget().CoinInGame.OnPickUp();
                break;
        }

        // A coin leaves checking on so the same throw can still hit, while any other tag,
        // including unknown ones, closes it.
        if (!tag.Equals("Coin"))
        {
            _isChechCollision = false;
        }
    }
}
