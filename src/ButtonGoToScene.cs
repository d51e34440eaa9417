/*
 * Turns a pick on this object into a scene change: a mouse-up from the required PickController, or
 * a long hover through Over, runs HandleMouseUp, which can fire OnButtonPress and then asks
 * ScreenManager for GoToScene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
namespace Zalmera
{
	[RequireComponent(typeof(PickController))]
    public class ButtonGoToScene : MonoBehaviour
	{
        public UnityEvent OnButtonPress;
		public Scene.Type GoToScene;
		PickController pc;

        /// <summary>
        /// Each started instance is listed here until it is destroyed.
        /// </summary>
        public static List<ButtonGoToScene> buttons = new List<ButtonGoToScene>();
        void Start()
        {
            ButtonGoToScene.buttons.Add(this);
			pc = GetComponent<PickController>();

			pc.OnMouseUp += HandleMouseUp;
		}

		void OnDestroy()
		{
			buttons.Remove(this);
		}

		public void HandleMouseUp ()
        {
            if (MenuCanvas.Instance.Restore() || MenuCanvas.Instance.IsVisible)
                return;

            // While the elevator waits or a door moves, only Party or the default scene type can
            // still be chosen.
            if (Elevator.Waiting || Elevator.instance.downDoor.moving || Elevator.instance.upDoor.moving)
            {
                if (GoToScene != Scene.Type.Party && GoToScene != default(Scene.Type))
                    return;
            }

            if (OnButtonPress != null)
                OnButtonPress.Invoke();

			GoToNextScene();
		}

		private void GoToNextScene()
		{
			ScreenManager.Instance.GoToScene(GoToScene);
		}

        float OverTimer = 0;
        float lastOverTime;
        public void Over()
        {
            if (InputManager.Instance.TopMost == this.pc)
                return;

            // Hover time adds up only across calls under half a second apart, and 0.8 seconds of
            // it counts as a press.
            if (Time.time - lastOverTime > 0.5f)
                this.OverTimer = 0;

            lastOverTime = Time.time;

            this.OverTimer += Time.deltaTime;
           
            if (OverTimer >= 0.8f)
            {
				this.OverTimer = 0;
				this.HandleMouseUp();	
			}
        }
	}
}
