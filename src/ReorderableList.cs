/*
 * Gives the generic ReorderableList concrete serializable types for level details, car setups,
 * audio clips and mixer groups. GameSettings.RoadLevelColors uses the level version.
 */
using UnityEngine;
using UnityEngine.Audio;
using GarnoNo;

[System.Serializable]
public class ReorderableListLevel : ReorderableList<RoadLevelDetails> { }
[System.Serializable]
public class ReorderableListCar : ReorderableList<CarSetup> { }
[System.Serializable]
public class ReorderableList_AudioClip : ReorderableList<AudioClip> { }
[System.Serializable]
public class ReorderableList_AudioMixerGroup : ReorderableList<AudioMixerGroup> { }
