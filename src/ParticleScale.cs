/*
 * Scales child particle systems by the ratio of screen aspect to 16:9. This happens once, either
 * at Start or when an InspectorPlayUIEffect on the same object reports its effect loaded, so
 * particles that arrive with a later-loaded effect can still be scaled.
 */
using UnityEngine;

public class ParticleScale : MonoBehaviour, IInitialization 
{
	public void Init(InspectorAddScriptEx args)
	{
		
	}
	
	[SerializeField]
	private float scale = 0f;

	ParticleSystem[] mParticle;
	bool mSetSucess = false;

	// Use this for initialization
	void Start () {
		SetScale ();

        var em = GetComponent<InspectorPlayUIEffect>() as GameEventUnity;
        if (em != null)
        {
            em.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, LoadEffectDone);
        }
	}

	[ContextMenu("UpdateScale")]
	public void SetScale()
	{
		var screenSize = NGUITools.screenSize;
		// E.g. 1920×1080 gives 1.0; 2340×1080 gives about 1.219, enlarging size, speed, rotation
		// and transform scale by that factor.
		scale = screenSize.x / screenSize.y / (16f/9f);
		UpdateParticle ();
	}
    protected void LoadEffectDone(params object[] args)
    {
        SetScale();
    }
	void UpdateParticle()
	{
		if(mSetSucess)
		{
			Log.l("===>>特效缩放 已经完成过了");
			return;
		}

		if(mParticle == null || mParticle.Length == 0) mParticle = this.transform.GetComponentsInChildren<ParticleSystem>(true);

		if(mParticle == null || mParticle.Length == 0) return;


		// Set only after particles are found, so a Start before the effect loads leaves the work
		// to LoadEffectDone, and later calls never compound the scale.
		mSetSucess = true;
		for (int i = 0; i < mParticle.Length; i++) {

			mParticle[i].startSize *= scale;
			mParticle[i].startSpeed *= scale;
			mParticle[i].startRotation *= scale;
			mParticle[i].transform.localScale *= scale;
		}

	}
	
}
