/*
 * Handles daily sign-in. On Start, a new local date clears the signed flag, advances the day
 * counter and opens the sign window. On the same day, the window opens again until setSign marks
 * the day as signed. While GamePref.guid is set, the rollover is applied without the date check
 * and without showing the window.
 */
using System;
using UnityEngine;

public class SignManager : MonoBehaviour
{
    private SignWindows signWindows;
    public string lastTime
    {
        get
        {
            return PlayerPrefs.GetString("SignManagerlastTime","");
        }
        set
        {
            PlayerPrefs.SetString("SignManagerlastTime",value);
        }
    }

    public bool isSign
    {
        get
        {
            if (PlayerPrefs.GetInt("SignManagerSigned",0) != 0)
            {
                return true;
            }
            return false;
        }
        set
        {
            PlayerPrefs.SetInt("SignManagerSigned",value ? 1 : 0);
        }
    }
    
    public int curSignDay
    {
        get
        {
            return PlayerPrefs.GetInt("SignManagercurSignDay",0);
        }
        set
        {
            // Out-of-range values wrap to 1, so the counter runs from 1 to 7 and day 7 plus one
            // becomes 1. It starts at 0, so the first increment gives 1.
            PlayerPrefs.SetInt("SignManagercurSignDay",value > 7 || value < 0 ? 1 : value);
        }
    }

    public string nowTime
    {
        get
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
    }

    private void Awake()
    {
        // The window is fetched in Awake so Start can show it.
        signWindows = Singleton<WindowsManager>.Instance.getWindowByType<SignWindows>(WindowType.SIGN);
    }

    private void Start()
    {
        if (Singleton<GamePref>.Instance.guid)
        {
            lastTime = nowTime;
            isSign = false;
            curSignDay++;
            return;
        }
        
        if (lastTime != nowTime)
        {
            lastTime = nowTime;
            isSign = false;
            curSignDay++;
            signWindows.Show();
        }
        else
        {
            if (!isSign)
            {
                signWindows.Show();
            }
        }
    }

    public void setSign()
    {
        isSign = true;;
    }
}
