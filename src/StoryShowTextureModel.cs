/*
 * Holds a string-keyed GameObject dictionary for the story texture module, reached through
 * s_instance, which looks up the model registered by StoryShowTextureController.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Story控制器
/// </summary>
public class StoryShowTextureModel:BaseModel
{
    public Dictionary<string, GameObject> m_stoleCardDic = new Dictionary<string, GameObject>();
    
    public static StoryShowTextureModel s_instance
    {
        get
        {
            return Facade.getModuleModel<StoryShowTextureController, StoryShowTextureModel>();
        }
    }
    
}
