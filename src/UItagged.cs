/*
 * A component with no behaviour; MenuLayoutItem passes one by reference to
 * MenuCanvas.IsOverGameObject.
 */
using UnityEngine;

public class UItagged : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
