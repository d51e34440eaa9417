/*
 * On start, writes the device ID from Utilities.GetUDID into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class UserID : MonoBehaviour
    {
        void Start()
        {
            this.GetComponent<Text>().text = "Device ID:     " + Utilities.GetUDID;
        }
    }
}
