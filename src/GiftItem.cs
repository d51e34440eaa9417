/*
 * Pairs an unwrapped gift with a wrapped copy made in Awake. Swap hides the item, shows the copy
 * at the same spot and returns the copy's PickController.
 */
using Zalmera;
using UnityEngine;

namespace Zalmera
{
    public class GiftItem : MonoBehaviour
    {
        public GameObject prefab;
        GameObject gift;
        PickController pc;
        public bool AutoWrap;
        public PickController Swap()
        {

            gameObject.SetActive(false);
            pc.RigidbodyObj.isKinematic = true;
            gift.SetActive(true);
            gift.transform.position = transform.position;
            var wrapped = gift.GetComponent<WrappedGift>();
            wrapped.original = gameObject;
            gift.GetComponent<Rigidbody2D>().isKinematic = true;
            // The wrap sound plays only when AutoWrap is off. An AutoWrap swap at Start is silent
            // and freezes the copy's layer instead, and AutoWrap is then cleared so later swaps
            // play the sound.
            if (!AutoWrap)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, wrapped.clip.name);
            }
            else
            {
                var pci = gift.GetComponent<PickController>();
                pci.onFreezeLayer = true;
                pci.SetSpritesSortingOrders();
            }
            AutoWrap = false;

            return wrapped.GetComponent<PickController>();

        }
        void Awake()
        {
            // The copy waits inactive far down at y -500 until Swap moves it into place.
            gift = Instantiate(prefab, new Vector3(0, -500, 0), Quaternion.identity);
            gift.SetActive(false);
            Help.FillComponent(gameObject, ref pc);
        }
        void Start()
        {
            if (AutoWrap)
            {
                Swap();
            }
        }
    }
}
