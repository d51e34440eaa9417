/*
 * Runs a pick-a-present screen over the prize pool in objects. Awake registers the static Instance
 * and hides the screen. Begin drops already-unlocked entries, and Generate shows the screen with
 * one slot marker per remaining prize, up to three. Click reveals a random prize in a slot, and
 * Chose keeps that prize, destroys the other revealed ones, resets the slots, hides the screen and
 * charges 7 hearts. GetOneGift is a separate single-prize path. The slot instances unu, doi and
 * trei and their pool indices iunu, idoi and itrei are shared between Click and Chose; an index of
 * -1 means that slot has not been revealed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;


namespace Zalmera
{
	public class BubbleManager : MonoBehaviour {

		public static BubbleManager Instance;

		[System.Serializable]
		public class Pair
		{
			public GameObject obj;
			public int id;
			public bool destroyOnSelect = true;
		}

		/// <summary>
		/// Entries are removed once unlocked or handed out, so Count drives how many slots Generate
		/// shows and when hearts stop being generated.
		/// </summary>
		public List<Pair> objects;
		public UnityEvent onEnable;

		public GameObject obj_one;
		public GameObject obj_two;
		public GameObject obj_three;

		public GameObject Particles;




		GameObject unu,doi,trei;
		/// <summary>
		/// Each holds the pool index of the prize shown in slot one, two or three; -1 means that
		/// slot has not been revealed.
		/// </summary>
		int iunu = -1, idoi = -1, itrei = -1;

		StarItem it;

		void Awake()
		{
			Instance = this;
			// Hiding here keeps the screen invisible until Generate activates it.
			gameObject.SetActive (false);
		}

		public void Begin()
		{
			for (int i = 0; i < objects.Count; i++) {

				// Count is checked on every pass, so pruning stops as soon as fewer than five
				// entries remain, and any later entries are kept even if unlocked.
				if(objects.Count<5)
					break;
				if(objects[i].destroyOnSelect && GameManager.Instance.UnlockedItemsID.Contains(objects[i].id))
				{
					foreach(GiftPlace p in GiftPlace.Places )
						p.Unlocked(objects[i].obj);
					
					// Decrementing i makes the next pass look at the element that shifted into the
					// removed slot.
					objects.RemoveAt(i--);
				}
			}

			if (objects.Count == 0)
				GameManager.Instance.StopGenerateHearts ();
		}

		public void Generate()
		{
			ScreenManager.Instance.GoToScene (Scene.Type.Flowerstore);

			// With 2 prizes the third marker is hidden; with 0, all markers are hidden and the
			// screen is never activated.
			if (objects.Count == 2) {
				obj_three.SetActive (false);
			} else if (objects.Count == 1) {
				obj_two.SetActive (false);
				obj_three.SetActive (false);
			} else if(objects.Count==0)
			{
				obj_one.SetActive(false);
				obj_two.SetActive (false);
				obj_three.SetActive (false);
				return;
			}


			gameObject.SetActive (true);



			if (onEnable != null)
				onEnable.Invoke ();
		}

		/// <summary>
		/// Parents the prize under the slot, and raises every sprite renderer to order 999 on layer
		/// S_OVERUI so it draws above the UI.
		/// </summary>
		void pushup(GameObject prize,Transform parent)
		{
			prize.transform.parent = parent;

			SpriteRenderer[] r = prize.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer r1 in r)
			{
				r1.sortingOrder = 999;
				r1.sortingLayerName = "S_OVERUI";
			}
		}

		public void GetOneGift(Transform pos)
		{

						int c = Random.Range (0, objects.Count);
						// Rerolls until c differs from the prizes revealed in slots one and two.
						while ((idoi != -1 && idoi == c) || (iunu != -1 && iunu == c)) {
								c = Random.Range (0, objects.Count);
						}

						SoundManager.Instance.Play (SoundManager.SoundType.Effect, "choose surprise present");

						GameObject go = Instantiate (objects [c].obj, pos.position, Quaternion.identity);
						pushup (go, pos);
			
			StarItem t = go.GetComponent<StarItem>();
			if(t!=null)
				t.StarGo();

			// Only gifts and flower objects are recorded as unlocked and saved; a GiftPlace
			// holding the same prefab gets particles and receives the instance.
			if(go.GetComponent<GiftItem>() || go.name.Contains("Flower"))
			{
				ScreenManager.Instance.GoToScene (Scene.Type.Flowerstore);
				GameManager.Instance.UnlockedItemsID.Add(objects[c].id);
				print("### unlock ID: " + objects[c].id);
				SaveManager.Instance.SaveGame();

				foreach(GiftPlace p in GiftPlace.Places)
				{
					if(p.ob == objects[c].obj)
					{
						GameObject par = Instantiate(Particles);
						par.transform.parent = go.transform;
						par.transform.localPosition = Vector3.zero;
						p.Bring(go, objects[c].obj);

					}
				}
			}
			// Removed from the pool whatever its destroyOnSelect flag.
			objects.RemoveAt (c);



		}

		public void Click(int val)
		{
			switch(val)
			{
			case 1:
				iunu = Random.Range(0,objects.Count);
				// A roll is rejected only when it matches another revealed slot whose marker is
				// active; e.g. idoi = 2 with obj_two active rejects iunu = 2.
				while( (idoi != -1 && idoi ==iunu && obj_two.activeInHierarchy)  || (itrei != -1 && itrei == iunu && obj_three.activeInHierarchy)  )
					iunu = Random.Range(0,objects.Count);

				SoundManager.Instance.Play (SoundManager.SoundType.Effect, "Open Fish Tank Prize 1");

					unu = Instantiate(objects[iunu].obj, obj_one.transform.position, Quaternion.identity);

				pushup(unu, obj_one.transform);


				break;
			case 2:
				idoi = Random.Range(0,objects.Count);
				while((iunu!=-1 && iunu==idoi && obj_one.activeInHierarchy) || (itrei!= -1 && itrei == idoi && obj_three.activeInHierarchy ) )
						idoi= Random.Range(0,objects.Count); 

					SoundManager.Instance.Play (SoundManager.SoundType.Effect, "Open Fish Tank Prize 2");

				doi = Instantiate(objects[idoi].obj, obj_two.transform.position, Quaternion.identity);

				pushup(doi, obj_two.transform);

				break;
			case 3:
				itrei = Random.Range(0,objects.Count);
				while((idoi!=-1 && idoi==itrei && obj_two.activeInHierarchy) || (iunu !=-1 && iunu == itrei  && obj_one.activeInHierarchy) )
						itrei = Random.Range(0,objects.Count); 
				
					SoundManager.Instance.Play (SoundManager.SoundType.Effect, "Open Fish Tank Prize 3");

					trei = Instantiate(objects[itrei].obj, obj_three.transform.position, Quaternion.identity);

				pushup(trei, obj_three.transform);
					
				break;
			}

			if (objects.Count == 0)
				GameManager.Instance.StopGenerateHearts ();
		}

		public void Chose(int val)
		{
						SoundManager.Instance.Play (SoundManager.SoundType.Effect, "Select_Fish_Tank_Prize");

			switch(val)
			{
			case 1:
				// Only destroyOnSelect entries are unlocked and removed; other entries stay in the
				// pool for later rounds.
				if(objects[iunu].destroyOnSelect)
				{
					GameManager.Instance.UnlockedItemsID.Add(objects[iunu].id);
					SaveManager.Instance.SaveGame();
					if(unu.GetComponent<GiftItem>() || unu.name.Contains("Flower"))
					{
						foreach(GiftPlace p in GiftPlace.Places)
						{
							if(p.ob == objects[iunu].obj)
							{
								GameObject par = Instantiate(Particles);
								par.transform.parent = unu.transform;
								par.transform.localPosition = Vector3.zero;

								p.Bring(unu, objects[iunu].obj);
								SoundManager.Instance.Play (SoundManager.SoundType.Effect, "gift_fly_to_location");
							}
						}
					}
					objects.RemoveAt(iunu);
				}
				// Detaching lets the chosen prize outlive the slot, while the other revealed
				// prizes are destroyed below.
				unu.transform.parent = null;

				
				StarItem t = unu.GetComponent<StarItem>();
				if(t!=null)
					t.StarGo();

				if(doi!=null)
				{
					Destroy(doi);
				}
				if(trei!=null)
				{
					Destroy(trei);
				}

				break;
			case 2:
				if(objects[idoi].destroyOnSelect)
				{
					GameManager.Instance.UnlockedItemsID.Add(objects[idoi].id);
					SaveManager.Instance.SaveGame();
					if(doi.GetComponent<GiftItem>() || doi.name.Contains("Flower"))
					{
						foreach(GiftPlace p in GiftPlace.Places)
						{
							if(p.ob == objects[idoi].obj)
							{
								GameObject par = Instantiate(Particles);
								par.transform.parent = doi.transform;
								par.transform.localPosition = Vector3.zero;

								p.Bring(doi, objects[idoi].obj);
								SoundManager.Instance.Play (SoundManager.SoundType.Effect, "gift_fly_to_location");

							}
						}
					}
					objects.RemoveAt(idoi);
				}
				doi.transform.parent = null;

				
				StarItem t2 = doi.GetComponent<StarItem>();
				if(t2!=null)
					t2.StarGo();

				if(unu!=null)
				{
					Destroy(unu);
				}
				if(trei!=null)
				{
					Destroy(trei);
				}

				break;
			case 3:
				if(objects[itrei].destroyOnSelect)
				{
					GameManager.Instance.UnlockedItemsID.Add(objects[itrei].id);
					SaveManager.Instance.SaveGame();
					if(trei.GetComponent<GiftItem>() || trei.name.Contains("Flower"))
					{
						foreach(GiftPlace p in GiftPlace.Places)
						{
							if(p.ob == objects[itrei].obj)
							{
								GameObject par = Instantiate(Particles);
								par.transform.parent = trei.transform;
								par.transform.localPosition = Vector3.zero;

								p.Bring(trei, objects[itrei].obj);
								SoundManager.Instance.Play (SoundManager.SoundType.Effect, "gift_fly_to_location");

							}
						}
					}
					objects.RemoveAt(itrei);
				}
				trei.transform.parent = null;

				
				StarItem t3 = trei.GetComponent<StarItem>();
				if(t3!=null)
					t3.StarGo();

				if(unu!=null)
				{
					Destroy(unu);
				}
				if(doi!=null)
				{
					Destroy(doi);
				}


				break;
			}

			// Clearing every slot and index prepares the next round; the old indices no longer
			// match the pool after a removal.
			unu = null;
			doi = null;
			trei = null;


			iunu = -1;
			idoi = -1;
			itrei = -1;

			gameObject.SetActive (false);

			if (objects.Count == 0)
				HideAllHearts ();

			// A choice costs 7 hearts; if 7 or more remain, the gift bar animates again.
			GameManager.Instance.HeartsCollected -= 7;
			SaveManager.Instance.SaveGame ();

			if(GameManager.Instance.HeartsCollected>=7)
				Giftbar.Instance.Animate();

			Giftbar.Instance.UpdateHearts();
		}

		public void HideAllHearts()
		{

			// Hides each registered heart, then empties the shared static list.
			foreach(HeartItem h in HeartItem.hearts)
			{
				h.HideHeart();
			}
			HeartItem.hearts.Clear();
		}
	}
}
