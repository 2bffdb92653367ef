/*
 * On enable, turns off emission on every particle system in this object and its children. One
 * frame later it turns emission back on and plays each one.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	private ParticleSystem[] systems;
	
	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems)
		{
			system.enableEmission = false;
		}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
		yield return null;
		foreach(ParticleSystem ps in systems)
		{
			ps.enableEmission = true;
			ps.Play();
		}
	}
}
