/*
 * Registers StoryShowTextureView with its show and close events and attaches
 * StoryShowTextureModel.
 */
using UnityEngine;

public class StoryShowTextureController : BaseController
{
    public StoryShowTextureController()
        : base(typeof(StoryShowTextureView), eEventName.StoryShowTextureShow, eEventName.StoryShowTextureClose)
    {
        SetModel<StoryShowTextureModel>();
    }
}
