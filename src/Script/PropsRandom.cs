/*
 * Randomly lays out one pickup group: up to five diamonds and at most one prop sprite. onRandom
 * shows the object, rolls diamond slots from the player's level, then rolls props with a 30% gold
 * chance. A pity counter, the static AppearCount, is shared by all instances and backs that gold
 * chance. Each prop kind has two sprite variants picked with equal odds. Every other prop sprite
 * is switched off, so a gold roll shows exactly one.
 */
using UnityEngine;

public class PropsRandom : MonoBehaviour
{
    //出生的个数
    public static int AppearCount = 0;


    [SerializeField] public SpriteRenderer speedUp1;
    [SerializeField] public SpriteRenderer speedUp2;

    [SerializeField] public SpriteRenderer speedDown1;
    [SerializeField] public SpriteRenderer speedDown2;

    [SerializeField] public SpriteRenderer feverMode1;
    [SerializeField] public SpriteRenderer feverMode2;

    [SerializeField] public SpriteRenderer cameraMin1;
    [SerializeField] public SpriteRenderer cameraMin2;

    [SerializeField] public SpriteRenderer cameraMax1;
    [SerializeField] public SpriteRenderer cameraMax2;

    /// <summary>
    /// onRandomDiamound indexes five slots, so this array needs at least five entries.
    /// </summary>
    [SerializeField] public SpriteRenderer[] diamounds;

    /// <summary>
    /// Applies the same sorting layer name to all ten prop sprites and to every diamond.
    /// </summary>
    public void ChangeSortingLayer(string sort)
    {
        speedUp1.sortingLayerName = sort;
        speedUp2.sortingLayerName = sort;

        speedDown1.sortingLayerName = sort;
        speedDown2.sortingLayerName = sort;

        cameraMax1.sortingLayerName = sort;
        cameraMax2.sortingLayerName = sort;

        cameraMin1.sortingLayerName = sort;
        cameraMin2.sortingLayerName = sort;

        feverMode1.sortingLayerName = sort;
        feverMode2.sortingLayerName = sort;

        foreach (var di in diamounds)
            di.sortingLayerName = sort;
    }

    /// <summary>
    /// Diamonds are rolled before props, and both only toggle child objects after the group itself
    /// is shown.
    /// </summary>
    public void onRandom()
    {
        gameObject.SetActive(true);
        onRandomDiamound();
        onRandomProps();

    }

    private void onRandomProps()
    {
        int appearColor = 0;
        // 随机一个颜色
        int colorWeights = UnityEngine.Random.Range(1, 11);

        // Range(1, 11) yields 1 to 10, so values 1-3 give gold with a 3 in 10 chance.
        if (colorWeights <= 3)
        {
            appearColor = 0;
        }
        else
        {
            appearColor = 1;
        }

        bool isTheBest = appearColor == 0 ? true : false;



        // Pity rule: after four non-gold rolls in a row, the fifth roll is forced to gold.
        if (AppearCount >= 4)
        {
            isTheBest = true;
        }

        if (isTheBest) //金色道具
        {

            // A gold roll clears the pity counter.
            AppearCount = 0;

            // Values 1-50 (50%) choose speed, 51-85 (35%) choose camera and 86-100 (15%) choose
            // fever.
            int typeWeights = UnityEngine.Random.Range(1, 101);

            // 加速 减速
            if (typeWeights <= 50)
            {
                // Range(1, 51) yields 1 to 50, so speed-up wins 30 times in 50 (60%) and
                // speed-down takes the rest.
                if (UnityEngine.Random.Range(1, 51) <= 30)
                {
                    //速度加快
                    int r = UnityEngine.Random.Range(0, 2);

                    speedUp1.gameObject.SetActive(r == 0);
                    speedUp2.gameObject.SetActive(r == 1);
                    speedDown1.gameObject.SetActive(false);
                    speedDown2.gameObject.SetActive(false);
                }
                else
                {
                    //速度降低
                    int r = UnityEngine.Random.Range(0, 2);

                    speedUp1.gameObject.SetActive(false);
                    speedUp2.gameObject.SetActive(false);
                    speedDown1.gameObject.SetActive(r == 0);
                    speedDown2.gameObject.SetActive(r == 1);
                }

                cameraMax1.gameObject.SetActive(false);
                cameraMax2.gameObject.SetActive(false);
                cameraMin1.gameObject.SetActive(false);
                cameraMin2.gameObject.SetActive(false);
                feverMode1.gameObject.SetActive(false);
                feverMode2.gameObject.SetActive(false);

            }
            // 视角拉近拉远
            else if (typeWeights > 50 && typeWeights <= 85)
            {
                // Range(1, 36) yields 1 to 35, so cameraMax wins 20 times in 35 and cameraMin
                // takes the other 15.
                if (UnityEngine.Random.Range(1, 36) <= 20)
                {
                    int r = UnityEngine.Random.Range(0, 2);

                    cameraMax1.gameObject.SetActive(r == 0);
                    cameraMax2.gameObject.SetActive(r == 1);


                    cameraMin1.gameObject.SetActive(false);
                    cameraMin2.gameObject.SetActive(false);
                }
                else
                {
                    int r = UnityEngine.Random.Range(0, 2);

                    cameraMax1.gameObject.SetActive(false);
                    cameraMax2.gameObject.SetActive(false);


                    cameraMin1.gameObject.SetActive(r == 0);
                    cameraMin2.gameObject.SetActive(r == 1);
                }

                speedUp1.gameObject.SetActive(false);
                speedUp2.gameObject.SetActive(false);
                speedDown1.gameObject.SetActive(false);
                speedDown2.gameObject.SetActive(false);
                feverMode1.gameObject.SetActive(false);
                feverMode2.gameObject.SetActive(false);


            }
            // 狂暴
            else
            {

                int r = UnityEngine.Random.Range(0, 2);

                feverMode1.gameObject.SetActive(r == 0);
                feverMode2.gameObject.SetActive(r == 1);

                speedUp1.gameObject.SetActive(false);
                speedUp2.gameObject.SetActive(false);
                speedDown1.gameObject.SetActive(false);
                speedDown2.gameObject.SetActive(false);
                cameraMax1.gameObject.SetActive(false);
                cameraMax2.gameObject.SetActive(false);
                cameraMin1.gameObject.SetActive(false);
                cameraMin2.gameObject.SetActive(false);
            }
        }
        else
        {
            // A non-gold roll counts toward the pity rule and hides every prop sprite.
            AppearCount += 1;
            speedUp1.gameObject.SetActive(false);
            speedUp2.gameObject.SetActive(false);
            speedDown1.gameObject.SetActive(false);
            speedDown2.gameObject.SetActive(false);
            cameraMax1.gameObject.SetActive(false);
            cameraMax2.gameObject.SetActive(false);
            cameraMin1.gameObject.SetActive(false);
            cameraMin2.gameObject.SetActive(false);
            feverMode1.gameObject.SetActive(false);
            feverMode2.gameObject.SetActive(false);
        }

    }

    private void onRandomDiamound()
    {

        int level = Singleton<GamePref>.Instance.level;
        //钻石概率
        int appearDiamondProbality = Mathf.Min(level + 150, 200);;
        //钻石出现个数
        int appearDiamondCount = Mathf.Min((int)Mathf.Round(level * 0.1f + 1), 5);

        for (int i = 0; i < 5; i++)
        {
            // Slots past the allowed count are always hidden, while slots inside it roll
            // independently.
            if (i > appearDiamondCount - 1)
            {
                diamounds[i].gameObject.SetActive(false);
                continue;
            }
            if (UnityEngine.Random.Range(0, 1001) <= appearDiamondProbality)
            {
                diamounds[i].gameObject.SetActive(true);

            }
            else
            {
                diamounds[i].gameObject.SetActive(false);

            }
        }
    }

    public void OnReset()
    {
        gameObject.SetActive(false);
    }

}
