using UnityEngine;

public enum eSceneDataGameObjName { sceneEffectParent, BattleSceneData }
public enum eSceneDataStringName { typeName, Script_Path }

/// <summary>Data component at the root of a battle stage prefab: named object lists and strings.</summary>
public class SceneEditorData : MonoBehaviour
{
	public GameObject[] sceneEffectParent = new GameObject[0];
	public GameObject[] BattleSceneData = new GameObject[0];
	public string typeName = "";
	public string Script_Path = "";

	public GameObject[] GetGameObjs(eSceneDataGameObjName name)
	{
		return name == eSceneDataGameObjName.sceneEffectParent ? sceneEffectParent : BattleSceneData;
	}

	public string GetString(eSceneDataStringName name)
	{
		return name == eSceneDataStringName.typeName ? typeName : Script_Path;
	}
}
