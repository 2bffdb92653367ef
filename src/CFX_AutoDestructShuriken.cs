/*
 * Checks every half second whether the particle system and its children are finished. When they
 * are, it deactivates the object or destroys it, as OnlyDeactivate sets.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        // Started on each enable, so a reactivated pooled object gets a fresh check.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    this.gameObject.SetActive (false);
                }
                else
                    GameObject.Destroy(this.gameObject);
                break;
            }
        }
    }
}
