using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{

    private Button button;
    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();

        // Plays the button sound on each click, alongside any other click listeners.
        button.onClick.AddListener(delegate ()
        {
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.BUTTON);
        });
    }

}
