/*
 * Holds one public integer sort order, set in the Inspector or from code.
 */
using UnityEngine;

namespace Zalmera
{
    public class OverriderSortOrder : MonoBehaviour
    {
        public int sortOrder;

    }
}
