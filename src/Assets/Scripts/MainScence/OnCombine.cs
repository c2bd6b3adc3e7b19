/*
 * Plays a merge animation: onCombine sets both car images to the merged id's sprite and activates
 * the object, onCombinePar starts the particles, and onCombineCallBack destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OnCombine : MonoBehaviour
{
    //播放特效
    public ParticleSystem effect;
    //左边右边两辆车
    public Image carRight;
    public Image carLeft;

    public void onCombine(int id)
    {
        this.gameObject.SetActive(true); //播放特效

        carRight.overrideSprite = CommonResources.LoadSprite(id.ToString("00"), CommonResources.PathCarL);
        carLeft.overrideSprite = CommonResources.LoadSprite(id.ToString("00"), CommonResources.PathCarL);
    }

    public void onCombinePar()
    {
        effect.Play();
    }

    public void onCombineCallBack()
    {
        Destroy(this.gameObject);
    }
}
