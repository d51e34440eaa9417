/*
 * Gift bar that slides in and out horizontally and shows how many of seven hearts are collected.
 * Show, Hide and Pressed all go through Move, which flips Visible, slides by Distance in about
 * half a second and then schedules Hide five seconds later. Show and Hide do nothing while a slide
 * is running, and Pressed then starts no new slide. A press with seven or more hearts hides the
 * active menu layout and makes the bubble manager generate gifts. The bar is scaled to zero in the
 * main menu and shown in other scenes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


namespace Zalmera
{
    public class Giftbar : MonoBehaviour
    {
        public static Giftbar Instance;
        RectTransform rect;
        public Image img;
        public Sprite[] Animations;
        public BubbleManager bubbles;
        /// <summary>
        /// Set by Animation and cleared only in Pressed, so Animate starts the box animation at
        /// most once until a press with seven or more hearts.
        /// </summary>
        bool IsAnimating = false;
        bool Visible = false;
        public float Distance;
        bool IsMoving = false;

        public Transform heartsTransform;
        public float SwapTime = 0.1f;

        IEnumerator Animation()
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Win Gift Effect");
            IsAnimating = true;
            yield return new WaitForEndOfFrame(); 
            if (bubbles.objects.Count > 0)
            {
                GetComponent<Animator>().Play("GiftBarBoxAnimation");

            }
            yield return null;
        }

        public void Animate()
        {
            if (IsAnimating == true)
                return;

            StartCoroutine(Animation());
        }

        IEnumerator Move()
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Button Press");

            IsMoving = true;
            // Showing moves by -Distance and hiding by +Distance; a step of 2 per second makes the
            // slide take about half a second.
            Vector2 target = rect.anchoredPosition + new Vector2(Visible ? Distance : -Distance, 0);
            Visible = !Visible;

            Vector2 pos = rect.anchoredPosition;

            float i = 0;
            while (i < 1.0f)
            {
                i += 2.0f * Time.deltaTime;

                rect.anchoredPosition = Vector2.Lerp(pos, target, i);
                yield return null;
            }
            IsMoving = false;
            // Scheduled after every slide; after a hiding slide the scheduled Hide finds Visible
            // false and does nothing.
            Invoke("Hide", 5f);
        }

        public void Hide()
        {
            if (IsMoving == true)
                return;
            if (Visible == true)
                StartCoroutine(Move());
        }

        public void Show()
        {
            if (IsMoving == true)
                return;
            if (Visible == false)
                StartCoroutine(Move());
            else
            {
                // Already shown: the five-second countdown restarts instead of a slide.
                CancelInvoke("Hide");
                Invoke("Hide", 5f);
            }
        }

        public void Pressed()
        {
            EventsManager.Instance.TriggerClickGiftBox();
            if (IsMoving == false)
            {
                CancelInvoke("Hide");
                StartCoroutine(Move());
            }
            if (GameManager.Instance.HeartsCollected >= 7)
            {
                if (MenuCanvas.Instance.getActiveLayout() != null)
                    MenuCanvas.Instance.HideMenu();

                bubbles.Generate();
                IsAnimating = false;
                GetComponent<Animator>().Play("GiftBarBoxDefaultAnimation");
            }
            else
                Debug.Log(GameManager.Instance.HeartsCollected);
        }

        public void UpdateHearts()
        {
            int val = GameManager.Instance.HeartsCollected;
            // Child i is lit when i is below the heart count: 3 hearts light children 0 to 2, 0
            // hearts light none, and counts above 7 light all seven.
            val--;
            if (val > 7)
                val = 7;
            for (int i = 0; i < 7; i++)
            {
                if (i <= val)
                {
                    heartsTransform.GetChild(i).GetComponent<Image>().enabled = true;

                }
                else
                {
                    heartsTransform.GetChild(i).GetComponent<Image>().enabled = false;

                }
            }
        }

        void SceneWasChanged(Scene.Type ty)
        {
            if (ty == Scene.Type.MainMenu)
            {
                gameObject.transform.localScale = Vector3.zero;
            }
            else
            {
                gameObject.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        void Awake()
        {
            Instance = this;

            Help.FillComponent<RectTransform>(this.gameObject, ref rect);
            EventsManager.Instance.OnLoadScene += SceneWasChanged;
        }

        IEnumerator Start()
        {
            UpdateHearts();

            yield return new WaitForSeconds(0.1f);

            bubbles.Begin();
        }
    }
}
