/*
 * Fills the menu's games layout with one cross-promotion button per downloaded icon. On start the
 * component subscribes to the parse controller's icon-download event and to scene loads, then
 * requests the cross-marketing objects at once. A request is made only on the main menu and at
 * most once every 30 seconds. When icons arrive, the old buttons are removed, the icon and ID
 * pairs are put in descending game ID order, the scroll area is sized at 150 units per icon, and
 * one prefab copy is created per pair.
 */
using System. Collections;
using System. Collections. Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System. Linq;
namespace Zalmera
{
    public class AddToLayoutExample : MonoBehaviour
    {
        public GameObject prefab;
        public Transform itemsContainer;
        public MenuLayoutScroll menuScroll;

        /// <summary>
        /// Earliest Time.time at which HandleLoadScene may request again; starting at 0 lets the
        /// first request through.
        /// </summary>
        float crosspromoDownloadedTime = 0;

        void Start()
        {
            // Any exception here is caught and only reported; a subscription made before the
            // throwing statement stays in place.
            try
            {
                print("### ADD TO LAYOUT: start");
                Singleton<ParseController>.instance.OnDownloadedIcons += HandleDownloadedIcons;
                EventsManager.Instance.OnLoadScene += HandleLoadScene; // przechwyc event zmiany sceny

                HandleLoadScene(Scene.Type.MainMenu); // wywołaj zmianę sceny, żeby ładowała się crosspromo od razu
            }
            catch
            {
                print("PARSE NOT WORKING!!!!!!");
            }
        }

        private void OnDestroy()
        {
            try
            {
                Singleton<ParseController>.instance.OnDownloadedIcons -= HandleDownloadedIcons;
                EventsManager.Instance.OnLoadScene -= HandleLoadScene; // zabezpieczenie w razie zniszczenia skryptu (np gdy skrypt jest dodany do menu, żeby obsługiwał scrollowanie poziome)
            }
            catch { }
        }

        void DeleteCrossPromoObjects()
        {   // usuń wszystkie crossmarketig obiekty z layoutu i sceny
            MenuLayout lay = MenuCanvas.Instance.GetLayout(MenuLayout.LayoutType.GamesLayout);
            // The layout's item list and the container's children are emptied together. Unity's
            // Destroy takes effect at the end of the frame, so the old children are still in the
            // container while the new ones are parented.
            lay.layoutItems.Clear();

            if (itemsContainer.childCount > 0)
                foreach (Transform child in itemsContainer)
                    Destroy(child.gameObject);
        }

        void HandleDownloadedIcons(List<Sprite> icons, List<games_id> gameIDs)
        {
            // On an empty list nothing is deleted, so the buttons from the previous download stay
            // on screen.
            if (icons.Count == 0 || gameIDs.Count == 0)
            {
                print("#### AddToLayoutExample: 0 icons || 0 IDs");
                return;
            }

            DeleteCrossPromoObjects(); // usuń crossmarketing obiekty ze starego layoutu

            MenuLayout lay = MenuCanvas.Instance.GetLayout(MenuLayout.LayoutType.GamesLayout);

            games_id _temp_gameID = null;
            Sprite _temp_sprite = null;
            // Sort arrays by game ID
            games_id[] _gameIDs = new games_id[gameIDs.Count];
            for (int i = 0; i < gameIDs.Count; i++)
                _gameIDs[i] = gameIDs[i];
            Sprite[] _icons = new Sprite[icons.Count];
            for (int i = 0; i < icons.Count; i++)
                _icons[i] = icons[i];

            // Bubble sort on game_id in ascending order, and every ID swap is repeated in the icon
            // array so each icon stays with its ID. Example: IDs 5,2,9 with icons a,b,c become
            // 2,5,9 with b,a,c, and the reversal below turns that into 9,5,2 with c,a,b, so the
            // highest ID comes first.
            for (int pass = 0; pass < _gameIDs.Length; pass++)
            {
                for (int j = 0; j < _gameIDs.Length - 1; j++)
                {
                    if (_gameIDs[j].game_id > _gameIDs[j + 1].game_id)
                    {
                        _temp_gameID = _gameIDs[j + 1];
                        _gameIDs[j + 1] = _gameIDs[j];
                        _gameIDs[j] = _temp_gameID;

                        _temp_sprite = _icons[j + 1];
                        _icons[j + 1] = _icons[j];
                        _icons[j] = _temp_sprite;
                    }
                }
            }
            Array.Reverse(_gameIDs);
            Array.Reverse(_icons);

            int iconsCount = _gameIDs.Length;
            // Width is 150 per icon, so 4 icons give a 600-wide scroll area and container;
            // resetting x returns the scroll to its start for the new list.
            menuScroll.SetWidth(150 * iconsCount);
            menuScroll.rect.anchoredPosition = new Vector2(0, menuScroll.rect.anchoredPosition.y);

            itemsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(150 * iconsCount, 170);
            itemsContainer.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            for (int i = 0; i < iconsCount; i++)
            {
                GameObject go = Instantiate(prefab);          
                go.name = "game_id_" + _gameIDs[i].game_id;
                go.GetComponent<Image>().sprite = _icons[i];
                go.GetComponent<UIButtonIconCrossPromo>().GameID = _gameIDs[i];
                go.transform.SetParent(itemsContainer);
                // SetParent keeps the world transform by default, so local position and scale are
                // reset afterwards to place the copy at the container's origin at normal size.
                go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;                         
            }
        }

        void HandleLoadScene(Scene.Type type)
        {
            print("### ADD TO LAYOUT: loaded scene - " + type);
            // A request is made only when all three checks pass. A load at 12 s sets the limit to
            // 42 s, so scene loads before then request nothing.
            if (crosspromoDownloadedTime <= Time.time)
                if (type == Scene.Type.MainMenu)
                    if (Singleton<ParseController>.instance != null)
                    {
                        Singleton<ParseController>.instance.ClearForReload();
                        Singleton<ParseController>.instance.GetCrossMarketingObjects();
                        crosspromoDownloadedTime = Time.time + 30;
                    }
        }
    }
}
