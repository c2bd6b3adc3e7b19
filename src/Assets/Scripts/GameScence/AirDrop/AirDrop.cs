/*
 * Handles a pickup button on the scene that opens the airdrop window. The window is looked up from
 * WindowsManager unless already set, both on Awake and again on Init. Init forwards preparation to
 * that window. After the reward is taken, OnGetCallBack disables the button and plays the exit
 * animation faster. OnTransOutCallBack then removes the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class AirDrop : MonoBehaviour 
{
    Button button;

    Animator animator;

    [HideInInspector]
    public AirDropWindows windows;

    private void Awake()
    {
        button = GetComponentInChildren<Button>();

        animator = GetComponent<Animator>();

        // Only looked up when nothing was assigned before Awake; the field is hidden in the
        // Inspector.
        if (!windows)
        {
            windows = Singleton<WindowsManager>.Instance.getWindowByType<AirDropWindows>(WindowType.AIRDROP);
        }
    }

    void Start()
    {
        button.onClick.AddListener(()=>
		{	
            windows.Show(null, 0.25f);
		});
    }

    public void Init()
    {
        if (!windows)
        {
            windows = Singleton<WindowsManager>.Instance.getWindowByType<AirDropWindows>(WindowType.AIRDROP);
        }

        windows.Init();
    }

    public void OnGetCallBack()
    {
        // Stops repeat taps while the exit animation plays.
        button.interactable = false;

        animator.speed = 2f;

        animator.SetBool("TransOut", true);
    }

    public void OnTransOutCallBack()
    {
        // Destroys the whole GameObject, not just this component.
        Destroy(gameObject);
    }

}
