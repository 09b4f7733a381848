/*
 * Component holding speed and scale settings; its Awake and Update have empty bodies.
 */
using UnityEngine;

public class LevelSceneAutoMoveBg : MonoBehaviour
{
    public float speed = 0.8f;
    public float scale = 0.75f;

    float lastCameraX;

    void Awake()
    {
    }

    void Update()
    {
    }
}
