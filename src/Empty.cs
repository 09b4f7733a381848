using UnityEngine;
using Lorbebex;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Placeholder component with no behaviour.
/// </summary>
public class Empty : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
