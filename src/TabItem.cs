/*
 * A MonoBehaviour whose Start and Update are empty.
 */
using UnityEngine;

public class TabItem : MonoBehaviour
{
    void Start()
	{
	
	}

    void Update()
	{
	
	}
}
