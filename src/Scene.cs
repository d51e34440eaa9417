/*
 * Serializable per-scene settings edited in the Unity inspector: the scene Type, Right, Left and
 * Navigator transforms, and a clip with volume, Loop and GoMid flags, with controller hidden.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zalmera
{
    [Serializable]
    public class Scene
    {
        public enum Type : byte
        {
            Lobby, CakeShop, Ceremony, Flowerstore, Party, WeddingStore, MainMenu, Fridge
        }

        public Type currentScene;

        public Transform Right;
        public Transform Left;
        public Transform Navigator;

        public AudioClip sceneClip;
        [HideInInspector]
        public AudioController controller;

        public float volume = 1f;
        public bool Loop = true;
        public bool GoMid = true;

    }
}
