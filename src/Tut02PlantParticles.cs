using UnityEngine;
using System.Collections;

/// <summary>
/// Stops seed emission once step one is finished, then disables the particle object.
/// </summary>
public class Tut02PlantParticles : MonoBehaviour 
{
	public ParticleSystem particles;
	
	bool turnedOff;
	
	// Update is called once per frame
	void Update () 
	{
		if(!turnedOff && ManagerValues.tut02step01finished)
		{
			// turnedOff is set inside the coroutine's first run, before its yield, so this starts
			// only once.
			StartCoroutine("ShutOff");
		}

	}

	IEnumerator ShutOff()
	{
		//stop particles emitting right away
		particles.enableEmission = false;
		
		//particles are done and no longer need Update
		turnedOff = true;
		
		//wait until they are done traveling and fading out
		//then turn off gameObject of particles
		yield return new WaitForSeconds(5);
		
		//turn off gameObject
		gameObject.SetActive(false);
	}
}
