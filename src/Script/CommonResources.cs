/*
 * Loads sprites and prefabs from Resources by joining an optional folder prefix, such as either
 * car folder constant, with the asset name.
 */
using UnityEngine;

public class CommonResources : MonoBehaviour
{


    public const string PathCarL = "Car/";
    public const string PathCarG = "CarG/";

    public static Sprite LoadSprite(string name, string path = "")
    {
        return Resources.Load<Sprite>(path + name);
    }

    public static GameObject LoadPrefab(string name, string path = "")
    {
        return Resources.Load<GameObject>(path + name);
    }

}
