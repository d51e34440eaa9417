/*
 * A disk the Container receives starts its music and sets the ball and floor to its song. A disk
 * it removes stops and sets both to None.
 */
using UnityEngine;

namespace Zalmera{
	public class DjStand : MonoBehaviour {
		private Container container;
		private DiscoBall ball;
		private DiscoFloor floor;

		private void Add(PickController pc){
			Disk disk = pc.GetComponent<Disk>();
			disk.PlaceInSocket();
			ball.ChageSong(disk.song);
			floor.ChageSong(disk.song);
		}
		private void Remove(PickController pc){
			Disk disk = pc.GetComponent<Disk>();
			disk.Stop();
			ball.ChageSong(DiscoBall.Songs.None);
			floor.ChageSong(DiscoBall.Songs.None);
		}

		private void Start(){
			Help.FillComponent<Container>(gameObject,ref container, Help.Fill.Default);
			container.OnReceivedObject+=Add;
			container.OnRemovedObject+=Remove;

			// Each of these is the first instance found in the scene at Start.
			ball = FindObjectOfType<DiscoBall>();
			floor = FindObjectOfType<DiscoFloor>();
		}

	}
}
