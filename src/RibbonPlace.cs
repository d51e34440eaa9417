using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
    /// <summary>
    /// Registers every ribbon place; GameManager.Reset clears the registry.
    /// </summary>
    public class RibbonPlace : MonoBehaviour
    {
        public static List<RibbonPlace> ribbons = new List<RibbonPlace>();

        void Awake()
        {
            ribbons.Add(this);
        }
    }
}
