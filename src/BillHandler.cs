/*
 * Shows a random amount from 0.4 to 100 and pushes a slip out. It spawns a slip from prefab into
 * its own Container when it has no children; otherwise it slides the existing child Bill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class BillHandler : MonoBehaviour
    {
        Container container;
        public GameObject prefab;
        public Text txt;

        public void PrintBill()
        {
            txt.text = Random.Range(0.4f, 100f).ToString();

            if (transform.childCount == 0)
            {
                GameObject tmp = Instantiate(prefab, transform.position, Quaternion.identity);
                container.Receive(tmp.GetComponent<PickController>());
                tmp.GetComponent<Bill>().Move();
            }
            else
            {
                gameObject.GetComponentInChildren<Bill>().Move();
            }
        }

        void Start()
        {
            Help.FillComponent<Container>(gameObject, ref container);
        }
    }

}
