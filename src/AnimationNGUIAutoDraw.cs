/*
 * Flips the UITexture's fixedAspect on every frame, using the component fetched in Start; Init
 * does nothing.
 */
using UnityEngine;

public class AnimationNGUIAutoDraw : MonoBehaviour, IInitialization
{
    //UI 贴图
    public UITexture UI_Tex;

    void Start()
    {
        UI_Tex = GetComponent<UITexture>();
    }
    void Update()
    {
        UI_Tex.fixedAspect = !UI_Tex.fixedAspect;

    }

    public void Init(InspectorAddScriptEx args)
    {
    }
}
