/*
 * Switches the game between scenes that share one camera, and scrolls the camera sideways inside
 * the scene currently shown. Start creates a music controller for each scene that has a clip and
 * then opens SelectedScene through GoToScene. GoToScene stops the old scene's music and looks up
 * the new scene. It centres that scene's navigator on the first visit, moves this transform to the
 * navigator, raises the load-scene event and logs the screen. ScreenScroll limits movement to the
 * selected scene's Left and Right bounds. MoveCamera copies each move back to the navigator, so a
 * later visit resumes from the same spot.
 */
using UnityEngine;
using System.Collections;
using Parse;

namespace Zalmera
{
    public class ScreenManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it refers to the last ScreenManager that awoke.
        /// </summary>
        public static ScreenManager Instance;

        public Scene.Type SelectedScene;
        /// <summary>
        /// Set by GoToScene to the value SelectedScene had before the switch.
        /// </summary>
        public Scene.Type PreviousScene { get; set; }

        public Scene[] Scenes;

        GameObject UIgo;

        /// <summary>
        /// Navigator of the current scene; it stores that scene's scroll position, which MoveCamera
        /// updates and GoToScene restores.
        /// </summary>
        Transform navigator;

        Scene exScene;
        Scene currentScene;
        /// <summary>
        /// Becomes true on the first arrival at the main menu, so only that arrival delays the
        /// music.
        /// </summary>
        bool begin;

        void Awake()
        {
            Instance = this;
            UIgo = GameObject.Find("UI");
        }

        // Use this for initialization
        void Start()
        {
            // Google Analytics beginning
            if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.StartSession();

            // Sounds
            foreach (var sc in Scenes)
            {
                // Scenes without a clip keep a null controller, and GoToScene then plays nothing
                // for them.
                if (sc.sceneClip != null)
                {
                    sc.controller = SoundManager.Instance.Init(SoundManager.SoundType.Music, sc.sceneClip.name, sc.volume, sc.Loop, null, false);
                }
            }

            GoToScene(SelectedScene);
        }

        void MoveOnScreen(GameObject screenGUI, bool show)
        {
            // Both offsets get the same vertical value, so the rect keeps its size and is only
            // shifted: 0 when shown, 2000 when hidden.
            var pos = show ? 0 : 2000;
            screenGUI.GetComponent<RectTransform>().offsetMax = new Vector2(0.0f, pos);
            screenGUI.GetComponent<RectTransform>().offsetMin = new Vector2(0.0f, pos);
        }

        void MoveCamera(float minX, float maxX, Vector2 scrollDelta)
        {
            var gap = 0.01f;
            var mid = Camera2D.Instance.Width/2;
            // The camera moves only while its middle-left point is right of minX and its
            // middle-right point is left of maxX. Dragging right moves it left. With minX 0, maxX
            // 20 and width 10, mid is 5 and x is clamped to 5.01..14.99.
            if (Camera2D.Instance.MiddleLeft.x > minX)
            {
                if (Camera2D.Instance.MiddleRight.x < maxX)
                {
                    transform.position = new Vector3(Mathf.Clamp(transform.position.x - scrollDelta.x, minX + mid + gap, maxX - mid - gap),
                        transform.position.y, transform.position.z);
                    // Keeping the navigator in step lets GoToScene return to this scroll position
                    // later.
                    navigator.position = transform.position;
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first scene of the given type, or null when none matches.
        /// </summary>
        public Scene GetScene(Scene.Type nextScene)
        {
            foreach (var sc in Scenes)
            {
                if (nextScene == sc.currentScene)
                {
                    return sc;
                }
            }

            return null;
        }

        IEnumerator MainSound()
        {
            // Holds the menu music until the start jingle has finished, and plays it only if the
            // main menu is still shown.
            yield return new WaitForSeconds(GameManager.Instance.audioStartMusic.length);
            // currentScene is read after the wait, so a scene change during the delay skips this
            // playback.
            if (currentScene.currentScene == Scene.Type.MainMenu)
                currentScene.controller.Play();
        }

        public void GoToScene(Scene.Type nextScene)
        {
            float newNavigatorPosition = 0.0f;

            PreviousScene = SelectedScene;

            exScene = currentScene;

            // If exist another scene stop playing the audio
            if (exScene != null && exScene.controller != null)
            {
                exScene.controller.Stop();
            }


            // If no scene matches, currentScene and navigator keep their previous values.
            foreach (var sc in Scenes)
            {
                if (nextScene == sc.currentScene)
                {
                    currentScene = sc;
                    navigator = sc.Navigator;
                    // Midpoint of the left and right limits, each inset by half the camera width
                    // plus 0.01. With Left 0, Right 30 and width 10: Lerp(5.01, 24.99, 0.5) = 15.
                    newNavigatorPosition = Mathf.Lerp(sc.Left.position.x + GetComponent<Camera2D>().Width / 2f + 0.01f,
                        sc.Right.position.x - GetComponent<Camera2D>().Width / 2f - 0.01f, 0.5f);
                    break;
                }
            }

            // Play audio
            if (currentScene.controller != null)
            {
                if (currentScene.currentScene == Scene.Type.MainMenu && !begin)
                {
                    StartCoroutine(MainSound());
                    begin = true;
                }
                else
                {
                    currentScene.controller.Play();
                }
            }

            // Untagged marks a navigator that has not been placed yet. After it is retagged, later
            // visits keep the stored scroll position instead of recentring.
            if (navigator.tag == "Untagged")
            {
                navigator.tag = "Navigator";
                navigator.position = new Vector3(newNavigatorPosition, transform.position.y, transform.position.z);
            }

            transform.position = navigator.position;
            // Only x comes from the navigator; y is always set to 7.68.
            transform.position = new Vector3(transform.position.x, 7.68f, transform.position.z);
            // SelectedScene is updated before the load event fires, so handlers that read it see
            // the new scene.
            SelectedScene = nextScene;

            // Tell everyone we changed scene
            EventsManager.Instance.TriggerLoadScene(nextScene);

            // Google Analytics - Track Screen
            if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogScreen(nextScene.ToString());
        }

        public void ScreenScroll(Vector3 scrollDelta)
        {
            foreach (var sc in Scenes)
            {
                if (SelectedScene == sc.currentScene)
                {
                    // Only the x part of the delta is used; the Vector3 is narrowed to a Vector2
                    // for the call.
                    MoveCamera(sc.Left.position.x, sc.Right.position.x, scrollDelta);
                    break;
                }
            }
        }
    }
}
