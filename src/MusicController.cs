using UnityEngine;

public class MusicController : MonoBehaviour 
{
    public AudioClip mMenuMusic;
    public AudioClip mGameLoop1;
    private AudioSource audio_;
    private bool muted_;
    // Use this for initialization
    void Start () 
    {
        audio_ = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    /// <summary>
    /// Restarts the menu clip looping at volume 0.2, then silences it while muted.
    /// </summary>
    public void PlayIntro() 
    {
        audio_.Stop();
        audio_.loop = true;
        audio_.clip = mMenuMusic;
        audio_.volume = .2f;
        audio_.Play();
        if (muted_) 
        {
            audio_.volume = 0;
        }
    }

    /// <summary>
    /// Sets or clears muted_, which later PlayIntro calls follow.
    /// </summary>
    public void Mute(bool toggle) 
    {
        if (toggle) 
        {
            audio_.volume = 0;
        } else 
        {
            audio_.volume = .2f;
            muted_ = false;
        }
        if (audio_.volume == 0) 
        {
            muted_ = true;
        }
    }
}
