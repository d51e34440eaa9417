/*
 * Runs the seven-day daily reward popup. On each scene load other than the main menu it reads the
 * day counter from GameManager. When today differs from the stored last day and the counter check
 * passes, it uncovers the days up to the current one, grows the popup in and spins the current day
 * icon. The collect button calls GetDayReward, which runs GetDay once: it advances and saves the
 * counters, gives that day's reward, then hides the menu layouts and the popup. isShowing and
 * wasClicked stop the opening and the collection from running twice at once.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System;

namespace Zalmera
{
    public class DayReward : MonoBehaviour
    {
        public static DayReward Instance;
        /// <summary>
        /// Index of the day shown, 0 to 6, copied from GameManager.CurrentDay; it indexes DayImages
        /// and ThisDayImages.
        /// </summary>
        public int currentDay;
        public MenuLayout[] menuLayouts;
        public Sprite Day;
        public Sprite Today;
        /// <summary>
        /// coverToHide, prizeToShow and Checked are used only for days 0 to 5.
        /// </summary>
        public GameObject[] coverToHide;
        public GameObject[] prizeToShow;
        public GameObject[] Checked;

        public CharController chUnlock;
        public Image[] DayImages;
        public Image[] ThisDayImages;
        /// <summary>
        /// Sprite the current day's ThisDayImages slot had before it was set to Today, kept so the
        /// next selection can put it back.
        /// </summary>
        Sprite Ex;
        public GameObject particle;
        public GameObject Star;
        public GameObject Heart;
        /// <summary>
        /// Set on the first collect click and cleared 1.5 seconds after the popup closes, so
        /// repeated clicks start GetDay only once.
        /// </summary>
        bool wasClicked;
        public bool isShowing;
        public BubbleManager bubbles;
        void Awake()
        {

            Instance = this;
        }

        void Start()
        {
            EventsManager.Instance.OnLoadScene += SceneChanged;
            gameObject.transform.localScale = Vector3.zero;
        }

        public bool CheckIfVisible()
        {
            return transform.localScale.x > 0 ? true : false;
        }

        void HandleGoToSceneButtons(bool enable)
        {
            foreach (ButtonGoToScene item in ButtonGoToScene.buttons)
            {
                item.GetComponent<BoxCollider2D>().enabled = enable;
            }
        }

        IEnumerator BeginDay()
        {
            // isShowing is set before the visibility check, so an already visible popup also
            // leaves it set until GetDay clears it.
            if (isShowing)
                yield break;
            isShowing = true;
            if (CheckIfVisible())
                yield break;

            SelectCurrentDay();
            yield return new WaitForSeconds(1f);

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "daily bonus pop up window");
            float t = 0;
            // t passes 1 after about a second; Vector3.Lerp clamps t, so the popup ends at exactly
            // full scale.
            while (t < 1)
            {
                t += Time.deltaTime;
                gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, Vector3.one, t);
                yield return null;
            }

            t = 0;
            DayImages[currentDay].transform.SetAsLastSibling();
            while (t < 1)
            {
                t += Time.deltaTime;

                // Clamped here because the rotation uses t directly: the icon ends at 360 degrees,
                // a full turn, while growing to double size.
                if (t > 1)
                    t = 1;

                DayImages[currentDay].transform.localScale = Vector3.Lerp(DayImages[currentDay].transform.localScale, Vector3.one * 2f, t);

                DayImages[currentDay].transform.localRotation = Quaternion.Euler(0, 0, t * 360);

                yield return null;
            }
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "daily bonus - check list V");
            yield return new WaitForSeconds(1.4f);
            t = 0;
            while (t < 1)
            {
                t += Time.deltaTime;
                DayImages[currentDay].transform.localScale = Vector3.Lerp(DayImages[currentDay].transform.localScale, Vector3.one, t);
                yield return null;
            }

        }

        void SelectCurrentDay()
        {
            // With currentDay 3, days 0 to 3 show their prizes and days 0 to 2 get a check. Day 6
            // has no cover, prize or check entry, and its DayImages sprite is left as it is.
            for (int i = 0; i <= currentDay; i++)
            {
                if (i < 6)
                {
                    coverToHide[i].SetActive(false);
                    prizeToShow[i].SetActive(true);
                    if (i < currentDay)
                        Checked[i].SetActive(true);
                }
            }

            if (currentDay != 6)
                DayImages[currentDay].sprite = Day;

            // Ex is null until a first selection has run in this instance, so the first opening
            // restores no earlier slot.
            if (Ex != null && currentDay > 0)
            {
                ThisDayImages[currentDay - 1].sprite = Ex;
            }
            Ex = ThisDayImages[currentDay].sprite;
            ThisDayImages[currentDay].sprite = Today;
        }

        IEnumerator HeartToBar(Vector3 pos)
        {

            // The copy is created on the current day's icon but its flight starts from pos. It
            // shrinks while flying to the gift bar's first Button for about a second, and only
            // then adds a heart, saves and refreshes the menu count.
            GameObject ob = Instantiate(this.Heart, DayImages[currentDay].transform.position, Quaternion.identity);
            ob.SetActive(true);
            Giftbar.Instance.Show();

            float t1 = 0f;

            ob.GetComponent<PickController>().SetSortingOrderTo(1011, "S_PICK");
            Button btn = Giftbar.Instance.GetComponentInChildren<Button>();

            while (t1 < 1.0f)
            {
                t1 += Time.deltaTime;
                ob.transform.position = Vector3.Lerp(pos, btn.transform.position, t1);

                ob.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t1);

                yield return null;
            }

            GameManager.Instance.HeartsCollected++;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();

            Destroy(ob.gameObject);
        }

        IEnumerator StarToBar(Vector3 start)
        {
            // Same flight as HeartToBar, but it goes to the menu's stars image and adds a star
            // instead of a heart.
            GameObject ob = Instantiate(this.Star, DayImages[currentDay].transform.position, Quaternion.identity);
            ob.SetActive(true);
            SpriteRenderer ren = ob.GetComponentInChildren<SpriteRenderer>();
            ren.sortingOrder = 1011;
            ren.sortingLayerName = "S_PICK";



            float t = 0f;

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "pick up heart");

            while (t < 1.0f)
            {
                t += Time.deltaTime;
                ob.transform.position = Vector3.Lerp(start, MenuCanvas.Instance.StarsImage.transform.position, t);

                ob.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);

                yield return null;
            }

            GameManager.Instance.StarsColected++;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();

            Destroy(ob.gameObject);
        }

        IEnumerator GetDay()
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "daily bonus - collect button");
            GameManager.Instance.CurrentDay++;
            // Today is stored as a whole OLE Automation date number, the same form SceneChanged
            // compares against.
            GameManager.Instance.LastDay = (int)DateTime.Today.ToOADate();
            // After collecting, CurrentDay and LastRecivied both equal currentDay + 1; collecting
            // day 0 leaves both at 1.
            GameManager.Instance.LastRecivied = currentDay + 1;
            SaveManager.Instance.SaveGame();

            // Day 0 sends seven hearts and days 2 and 4 three each, one every 0.2 s. Days 1, 3 and
            // 5 release one gift bubble from their icon, and day 6 unlocks a character half a
            // second later. Heart flights run as separate coroutines, and the wait after each loop
            // keeps the popup open while they travel.
            switch (currentDay)
            {
                case 0:
                    {
                        for (int i = 0; i < 7; i++)
                        {
                            yield return new WaitForSeconds(0.2f);
                            StartCoroutine(HeartToBar(DayImages[0].transform.position));
                        }
                    }
                    yield return new WaitForSeconds(2f);
                    break;
                case 1:
                    bubbles.GetOneGift(DayImages[1].transform);
                    break;
                case 2:
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            yield return new WaitForSeconds(0.2f);
                            StartCoroutine(HeartToBar(DayImages[2].transform.position));
                        }
                    }
                    yield return new WaitForSeconds(1f);
                    break;
                case 3:
                    bubbles.GetOneGift(DayImages[3].transform);
                    break;
                case 4:
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            yield return new WaitForSeconds(0.2f);
                            StartCoroutine(HeartToBar(DayImages[4].transform.position));
                        }
                    }
                    yield return new WaitForSeconds(1f);
                    break;
                case 5:
                    bubbles.GetOneGift(DayImages[5].transform);
                    break;
                case 6:
                    Invoke("UnlockCharacter", 0.5f);
                    break;
            }
            foreach (var ml in menuLayouts)
            {
                ml.Hide();
            }
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime;
                gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, Vector3.zero, t);
                yield return null;
            }
            // Undoes BeginDay's spin and double scale and re-enables the scene buttons' colliders
            // before isShowing is cleared.
            ResetBubbleScaleAndRotation();
            HandleGoToSceneButtons(true);
            isShowing = false;
            yield return new WaitForSeconds(1.5f);            
            wasClicked = false;
        }

        public void GetDayReward()
        {
            if (!wasClicked)
            {
                wasClicked = true;
                StartCoroutine(GetDay());
            }
        }

        void UnlockCharacter()
        {
            // Moves the character, its visibility object and a burst of bubble particles to the
            // same fixed world point, then unlocks the character and refreshes its sorting orders
            // and visibility.
            var bubble = GameObject.Instantiate(bubbles.Particles);
            bubble.transform.position = new Vector3(8, 3.5f, 0);
            chUnlock.transform.position = new Vector3(8, 3.5f, 0);
            chUnlock.visibilityObject.transform.position = new Vector3(8, 3.5f, 0);
            chUnlock.GetComponent<MenuLockItem>().SetLockState(false);
            chUnlock.GetComponent<PickController>().SetSpritesSortingOrders();
            chUnlock.ResetVis();

        }
        void SceneChanged(Scene.Type type)
        {
            // Only non-menu scene loads are handled. Example: on a later day with CurrentDay and
            // LastRecivied both 1, the check 1 + 1 != 1 holds and the popup opens for day index 1.
            // Once every day is collected the counter exceeds 6 and the popup stays hidden.
            if (type != Scene.Type.MainMenu)
            {
                currentDay = GameManager.Instance.CurrentDay;
                // LastDay is the date as a day number, so the same day of another month counts.
                if ((int)DateTime.Today.ToOADate() != GameManager.Instance.LastDay && GameManager.Instance.LastRecivied + 1 != currentDay)
                {
                    if (currentDay > 6)
                    {
                        gameObject.transform.localScale = Vector3.zero;
                        return;
                    }
                    else { StartCoroutine(BeginDay()); }
                }
            }

        }
        void ResetBubbleScaleAndRotation()
        {
            foreach (var item in DayImages)
            {
                item.transform.localRotation = Quaternion.Euler(Vector3.zero);
                item.transform.localScale = Vector3.one;
            }
        }


    }
}
