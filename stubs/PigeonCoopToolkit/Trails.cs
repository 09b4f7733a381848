// Stands in for the trail renderer components of the PigeonCoopToolkit effects package (a
// third-party Unity asset): only the emit and pause switches the effect code flips.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailRenderer_Base : MonoBehaviour
    {
        /// <summary>While false no new trail points are added.</summary>
        public bool Emit = true;
    }

    public class Trail : TrailRenderer_Base
    {
        /// <summary>While true the trail neither grows nor fades.</summary>
        public bool IsPause;
    }
}
