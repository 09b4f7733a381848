/*
 * Hands its view type and its show and close events to BaseController, adding nothing else.
 */
using UnityEngine;

/// <summary>
/// 神器主入口逻辑控制器
/// </summary>
public class ArtifactMainEntryController : BaseController
{
    public ArtifactMainEntryController() : base(typeof(ArtifactMainEntryView), eEventName.ArtifactMainEntryShow, eEventName.ArtifactMainEntryClose)
    {

    }
}
