/*
 * Shows the diamond count stored in GamePref.diamond and opens the diamond window on click.
 * OnDioChanged adds a given amount and plays a sound for gains, or adds one silently. Each change
 * refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamoundController : Singleton<DiamoundController> 
{
    private Text    text;

    public int   Dia
    {
        get
        {
            return Singleton<GamePref>.Instance.diamond;
        }

        set
        {
            Singleton<GamePref>.Instance.diamond = value;
        }
    }  

    private Button  button;
    void Start () 
    {
        text = GetComponentInChildren<Text>();

        text.text = Dia.ToString();

        button = GetComponent<Button>();

        button.onClick.AddListener(()=>
		{	
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.DIAMOUND).Show(null, 0.25f);
		});
    }

    public void OnDioChanged(long value)
    {
        // The long argument is narrowed to int before adding.
        Dia += (int)value;

        text.text = Dia.ToString();

        if (value > 0)
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.REWARD);
    }

    /// <summary>
    /// Adds exactly one diamond without playing a sound.
    /// </summary>
    public void OnDioChanged()
    {
        Dia += 1;

        text.text = Dia.ToString();
    }
}
