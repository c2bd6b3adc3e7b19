/*
 * Plays the tutorial steps as named clips on this object's Animation. It hides itself at start
 * when GamePref.guid is off. CarItem triggers step 3 after a merge and step 4 after selecting a
 * car. OnGuidEnd clears the flag, hides the guide and opens the sign-in window.
 */
using UnityEngine;

public class GuidMgr : Singleton<GuidMgr> 
{
    private Animation curAnimation;

    public void Awake()
	{
		curAnimation = GetComponent<Animation>();
	}

    public void Start()
    {
        // Start runs after Awake, so curAnimation is already set even when the guide is hidden.
        if(!Singleton<GamePref>.Instance.guid)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnChangeToGuid2()
    {
        curAnimation.Play("guid2");
    }

    public void OnChangeToGuid3()
    {
        curAnimation.Play("guid3");
    }

    public void OnChangeToGuid4()
    {
        curAnimation.Play("guid4");
    }

    public void OnGuidEnd()
    {
        // Clearing the flag also stops CarManager and CarItem from running their guide-only
        // branches.
        Singleton<GamePref>.Instance.guid = false;

        gameObject.SetActive(false);

        Singleton<WindowsManager>.Instance.Show(WindowType.SIGN, null);
    }

}
