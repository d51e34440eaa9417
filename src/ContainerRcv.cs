/*
 * Subscribes to its Container's receive event in Start and unsubscribes when the first object
 * arrives.
 */
using UnityEngine;

namespace Zalmera{
	public class ContainerRcv : MonoBehaviour {
		private Container con;

		private void Rcv(PickController pc){
			con.OnReceivedObject-=Rcv;
		}

		private void Start(){
			Help.FillComponent<Container>(gameObject,ref con,Help.Fill.Default);
			con.OnReceivedObject+=Rcv;
		}
	}
}
