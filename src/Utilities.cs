/*
 * Static helpers that convert the mouse position through the main camera, read the device ID, and
 * collect components from a whole child tree. They also cast 2D rays, split and join
 * comma-separated text and integer lists, and remap floats between intervals.
 * DataContract-serialized objects are carried as Base64 strings.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalmera 
{
    public static class Utilities
    {
        public static Vector2 MousePosition
        {
            get
            {
                // ScreenToWorldPoint returns a Vector3; the implicit conversion to Vector2 drops
                // z.
                return Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }

        public static Vector2 MousePositionViewport
        {
            get
            {
                return Camera.main.ScreenToViewportPoint(Input.mousePosition);
            }
        }

        /// <summary>
        /// Gets the UDID (Unique Device IDenifier).
        /// </summary>
        /// <returns>The the UDID.</returns>
        public static string GetUDID
        {
            get
            {
                // Every read writes the ID to the log.
                Debug.Log("### DEVICE ID: " + SystemInfo.deviceUniqueIdentifier);
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// Depth-first and post-order: a child's descendants come before the child itself, and the
        /// root is left out. For A → B → C, searching from A gives [C, B].
        /// </summary>
        public static List<T> GetChildsComponents<T>(Transform transformForSearch) where T : Component
        {
            var list = new List<T>();

            foreach (Transform child in transformForSearch)
            {
                list.AddRange(GetChildsComponents<T>(child));
                var component = child.gameObject.GetComponent<T>();
                if (component != null)
                {
                    list.Add(component);
                }
            }
            return list;
        }

        public static RaycastHit2D Ray2D(LayerMask layer)
        {
            // With a zero direction the cast acts as a point test at the mouse position, returning
            // the first collider found there on the given layers.
            return Physics2D.Raycast(MousePosition, Vector2.zero, Mathf.Infinity, layer);
        }

        public static RaycastHit2D Ray2DCustom(LayerMask layer, Vector3 position)
        {
            return Physics2D.Raycast(position, Vector2.zero, Mathf.Infinity, layer);
        }

        public static RaycastHit2D Ray2DCustomDown(LayerMask layer, Vector3 position)
        {
            // Casts straight down from the position with no distance limit and returns the first
            // hit.
            return Physics2D.Raycast(position, -Vector2.up, Mathf.Infinity, layer);
        }

        public static RaycastHit2D Ray2DCustomUp(LayerMask layer, Vector3 position)
        {
            return Physics2D.Raycast(position, Vector2.up, Mathf.Infinity, layer);
        }

        public static RaycastHit2D[] Ray2DAll(LayerMask layer)
        {
            return Physics2D.RaycastAll(MousePosition, Vector2.zero, Mathf.Infinity, layer);
        }

        public static RaycastHit2D[] Ray2DAllCustom(LayerMask layer, Vector3 position)
        {
            return Physics2D.RaycastAll(position, Vector2.zero, Mathf.Infinity, layer);
        }

        /// <summary>
        /// Splits a comma separated string to an array of strings.
        /// </summary>
        /// <returns>An array of strings.</returns>
        /// <param name="text">A comma separated string.</param>
        public static string[] SplitStringComma(string text)
        {
            // Entries are not trimmed and empty ones are kept: "1,,2" gives ["1", "", "2"].
            return text.Split(',');
        }

        public static List<string> SplitStringToList(string text)
        {
            var splitText = new List<string>();
            foreach (var newText in text.Split(','))
            {
                splitText.Add(newText);
            }
            return splitText;
        }

        public static float RemapInterval(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            // Linear and unclamped, so values outside the source range extrapolate. Remapping 5
            // from [0,10] to [100,200] gives 150. Equal fromMin and fromMax divide by zero, giving
            // infinity or NaN.
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }

        public static string SerializeObject<T>(T objectToSerialize)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var memoryStream = new MemoryStream();
            try
            {
                serializer.WriteObject(memoryStream, objectToSerialize);
                memoryStream.Position = 0;

                // The serializer's XML bytes are Base64-encoded so the result is plain text; the
                // finally block closes the stream even if writing throws.
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            finally
            {
                memoryStream.Close();
            }
        }

        public static T DeserializeObject<T>(string str)
        {
            var serializer = new DataContractSerializer(typeof(T));
            // Reverses SerializeObject; text that is not valid Base64 throws a FormatException
            // before any stream is created.
            byte[] strBytes = Convert.FromBase64String(str);
            var memoryStream = new MemoryStream(strBytes);
            try
            {
                return (T)serializer.ReadObject(memoryStream);
            }
            finally
            {
                memoryStream.Close();
            }
        }

        public static string ConvertIntListToString(List<int> list)
        {
            // [1, 2, 3] becomes "1,2,3", and an empty list gives "".
            return string.Join(",", list.Select(i => i.ToString()).ToArray());
        }

        public static List<int> ConvertStringToIntList(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new List<int>();
            // Inverse of ConvertIntListToString. Spaces around numbers are accepted by int.Parse,
            // but an empty entry such as in "1,,2" throws a FormatException.
            return SplitStringComma(text).Select(int.Parse).ToList();
        }

        public static bool IsInRange(float val, float minLimit, float maxLimit)
        {
            // Both limits are exclusive: IsInRange(5, 5, 10) is false.
            if(val > minLimit && val < maxLimit) {
                return true;
            }
            return false;
        }
    }
}
