/*
 * Handles a pointer-driven menu button. All instances write shared static hover and press flags.
 * Clicks are routed by buttonType to the menu canvas, an elevator-gated home action or a game
 * reset. Reset and GoHome buttons also follow scene loads, so Reset is active only on the main
 * menu and GoHome only elsewhere.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalmera
{
	[RequireComponent(typeof(RectTransform))]
	public class MenuButton : MonoBehaviour,   IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerClickHandler
	{
		public enum ButtonType : byte { Default, GoHome, Characters, Clothes, Reset, Games }

		public ButtonType buttonType;


		/// <summary>
		/// Static, so any button's enter or exit overwrites it for every button.
		/// </summary>
		public static bool PointerOverMenu;
		public static bool PointerPressedMenu;

		void Awake()
		{
			// EventsManager.Instance must already exist when this Awake runs.
			if(buttonType == ButtonType.Reset || buttonType == ButtonType.GoHome)
				EventsManager.Instance.OnLoadScene += SceneChanged;
		}

		void OnDestroy()
		{
			// Runs for every type; removing a handler that was never added leaves the event
			// unchanged.
			EventsManager.Instance.OnLoadScene -= SceneChanged;
		}


		void SceneChanged(Scene.Type typ)
		{ 
			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// late event does nothing.
			if (this == null)
				return;

			if (typ == Scene.Type.MainMenu)
			{
				if (buttonType == ButtonType.Reset)
					gameObject.SetActive(true);

				if (buttonType == ButtonType.GoHome)
					gameObject.SetActive(false);
			}              
			else
			{
				if (buttonType == ButtonType.Reset)
					gameObject.SetActive(false);

				if (buttonType == ButtonType.GoHome)
					gameObject.SetActive(true);
			}
		}


		public void OnPointerEnter(PointerEventData eventData)
		{
			PointerOverMenu = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			PointerOverMenu = false;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			PointerPressedMenu = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			PointerPressedMenu = false;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// While input is disabled the click is dropped entirely, sound included.
			if (InputManager.Instance.Disable)
				return;

			SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Button Press");


			switch (buttonType)
			{
				case ButtonType.Characters:
					MenuCanvas.Instance.PressedCharacters();
					break;

				case ButtonType.Clothes:
					MenuCanvas.Instance.PressedClothes();
					break;
				
				case ButtonType.GoHome:
					// Home is pressed only when the elevator is not waiting and neither door is
					// moving; otherwise the click just plays the sound.
					if (!Elevator.Waiting)
					{
						if (!Elevator.instance.downDoor.moving && !Elevator.instance.upDoor.moving)
							MenuCanvas.Instance.PressedHome();
					}
					break;

				case ButtonType.Reset:
					gameObject.SetActive(false);
					GameManager.Instance.Reset();
					break;

				case ButtonType.Games:
					MenuCanvas.Instance.PressedGames();
					break;
			}
		}
	}
}
