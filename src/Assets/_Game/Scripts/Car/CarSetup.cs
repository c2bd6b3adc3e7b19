/*
 * An asset holding one car's image, id and turn values.
 */
using System;
using UnityEngine;

[Serializable]
public class CarSetup : ScriptableObject
{
    public Sprite Image;

    public int Id;

    public int TurnValue;

    public int TurnSpeed;
}
