/*
 * Base window whose Init, UpdateUI and OnCloseUI hooks default to doing nothing.
 */
using UnityEngine;

public class UIWindowBase : MonoBehaviour
{
    public virtual void Init(params object[] parameters)
    {
        
    }
    public virtual void UpdateUI()
    {
    }
    public virtual void OnCloseUI()
    {
    }
}
