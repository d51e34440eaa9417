/*
 * Reports visibility through OnVisibility: becoming visible fires true at once, while becoming
 * invisible fires false only after one second without reappearing.
 */
using UnityEngine;
using System;

public class Visibiliti : MonoBehaviour
{
    public Action<bool> OnVisibility;
    public bool isVisible = false;

    void Invisible()
    {
        if (OnVisibility != null) OnVisibility.Invoke(false);
    }

    void OnBecameVisible()
    {
        isVisible = true;
        CancelInvoke("Invisible");
        if (OnVisibility != null) OnVisibility.Invoke(true);
    }

    void OnBecameInvisible()
    {
        isVisible = false;
        Invoke("Invisible", 1);
    }
}
