using UnityEngine;

/// <summary>
/// Pulls a ragdoll part toward the track centre, since the track is a ring seen from inside.
/// </summary>
public class RagdollGravity : MonoBehaviour 
{
    private const float GRAVITY_DOWNWARD = 10f;
    private Vector3 awayFromTheCenterVector_;
    public GameObject mMirror;
    public GameObject mDudeParent;

	// Use this for initialization
	void Start () 
    {
        // Starts in the same pose as the mirrored body part.
        transform.localPosition = mMirror.transform.localPosition;
        transform.localRotation = mMirror.transform.localRotation;

        // At this point awayFromTheCenterVector_ is still zero, because it is first set in
        // FixedUpdate.
        gameObject.GetComponent<Rigidbody>().AddForce(mDudeParent.transform.GetComponent<Rigidbody>().velocity * -GRAVITY_DOWNWARD);
        gameObject.GetComponent<Rigidbody>().AddForce(awayFromTheCenterVector_ * GRAVITY_DOWNWARD * GRAVITY_DOWNWARD);
	}
	
	// The pull is a continuous force, so it is added once per physics step.
	void FixedUpdate () 
    {
        // Direction from the world origin to the part; the negative force pulls it toward the
        // centre.
        awayFromTheCenterVector_ = transform.position.normalized;
        gameObject.GetComponent<Rigidbody>().AddForce(awayFromTheCenterVector_ * -GRAVITY_DOWNWARD);
	}

}
