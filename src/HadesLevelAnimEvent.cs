/*
 * Holds a single callback: OnEndOver invokes it if one is set, AddEventCall replaces it and
 * ClearCall removes it.
 */
using UnityEngine;

public class HadesLevelAnimEvent : MonoBehaviour
{
    CallBack mAnimOver;
    public void ClearCall()
    {
        mAnimOver = null;
    }
    public void AddEventCall(CallBack animOver)
    {
        mAnimOver = animOver;
    }
    public void OnEndOver()
    {
        if (mAnimOver != null) mAnimOver();
    }
}
