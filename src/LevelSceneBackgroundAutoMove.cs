/*
 * Each frame, moves this object to the battle camera's x while keeping its own y and z.
 */
using UnityEngine;

public class LevelSceneBackgroundAutoMove:MonoBehaviour
{
	public Transform ScreenCamera;

    void Awake()
    {
        // Replaces any Inspector-assigned camera, so BattleSceneManager.inst must already exist
        // when this object wakes.
        ScreenCamera = BattleSceneManager.inst.MainCamera.transform;
    }

    void Update()
    {
        this.transform.position = new Vector3(ScreenCamera.position.x, this.transform.position.y, this.transform.position.z);
    }
}
