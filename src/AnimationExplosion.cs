/*
 * Keeps an effect at its own x, tracking a followed transform's local y each frame with z pinned
 * at -5, until OnAnimationEnd destroys it.
 */
using UnityEngine; 
public class AnimationExplosion : MonoBehaviour
{
    public Transform _following;

    public void OnAnimationEnd()
    {
        Destroy(gameObject);
    }

    public void SetFollowing(Transform following)
    {
        _following = following;
    }

    private void Update()
    {
        if(_following!=null)
        {
            Vector3 position = transform.localPosition;
            position.y = _following.localPosition.y;
            // Z is forced to -5 on every update, whatever the followed object's depth.
            position.z = -5;
            transform.localPosition = position;
        }
    }
}
