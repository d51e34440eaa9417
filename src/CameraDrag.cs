/*
 * Lets the user drag a menu camera sideways by dragging over a UI rectangle that shows that
 * camera's render texture, and lets characters be picked up through it. Start reads the camera's
 * half-extents and subscribes Drag and Down to the PickController events. Down records the start
 * point and raycasts into the menu world to grab a CharController. Drag moves the camera by the
 * pointer's change, clamped between min and max. Update sends a dropped character to the menu once
 * the pointer is released inside the rectangle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

using System.Collections.Generic;

namespace Zalmera
{
					/// <summary>
					/// The PickController supplies the mouse-down and drag events that drive this
					/// component.
					/// </summary>
					[RequireComponent(typeof(PickController))]

					public class CameraDrag : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler {

								public static CameraDrag Instance;

								public Transform min;
								public Transform max;
								public Camera menuCamera;

								/// <summary>
								/// Half-width and half-height of the menu camera's view in world
								/// units, filled in by Start.
								/// </summary>
								float CameraWidth;
								float CameraHeight;
			
								bool inside = false;
			
								new Camera camera;
								RectTransform trans;
								PickController pc;

								Transform cam;

								void Awake()
								{
												Instance = this;
								}


								IEnumerator waitframe(CharController contr)
								{
												// Reports a mouse press for one frame, then after
												// ResetVis leaves the character kinematic unless the
												// button is no longer held.
												InputManager.Instance.SimulateMouseDown = true;
												yield return null;
					
												contr.ResetVis();
												InputManager.Instance.SimulateMouseDown = false;
												yield return null;

												if (!Input.GetMouseButton (0)) {
													contr.GetComponent<Rigidbody2D> ().isKinematic = false;
												}
								}

								/// <summary>
								/// Maps the pointer into the rectangle, scales it to -1 to 1, then
								/// to world units; e.g. a rect 400 wide, a local x of 100 and a
								/// CameraWidth of 8 give 4.
								/// </summary>
								Vector3 InteriorToMenu() {
									Vector2 pos;
									Vector2 raw = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
									RectTransformUtility.ScreenPointToLocalPointInRectangle (trans, raw, camera, out pos);
										

				
									float x = pos.x / (trans.rect.width / 2);
									float y = pos.y / (trans.rect.height /2);

									return new Vector3 (CameraWidth * x, CameraHeight * y);
								}
			
								/// <summary>
								/// The previous mapped pointer position, so Drag moves by the
								/// change since the last call.
								/// </summary>
								Vector3 Ex;
								void Drag() {
									if (!enabled)
										return;

									Vector3 offset = InteriorToMenu() ;

									offset -= Ex;

									Ex = InteriorToMenu();
				
									offset.y = 0;
				
									// Shrinks the move so the right view edge stops at max; e.g.
									// cam.x 10, width 5, max 16, offset.x -3 gives an edge of 18,
									// so d = -2 and offset.x becomes -1.
									if (cam.position.x + CameraWidth - offset.x > max.position.x) {
											float d =  max.position.x - (cam.position.x + CameraWidth - offset.x);
											offset.x -= d;
									}
				
									if (cam.position.x - CameraWidth - offset.x < min.position.x) {
											float d = cam.position.x - CameraWidth -offset.x - min.position.x;
											offset.x += d;
									}

									// Moving against the offset makes the view follow the pointer
									// like dragged content.
									cam.Translate (-offset);
				
								}

								void Down()
								{
					if (!enabled)
						return;

												Ex = InteriorToMenu ();


					// A zero direction makes this a point test at the world spot under the pointer
					// in the menu camera's view.
					RaycastHit2D hit = Physics2D.Raycast(cam.position + InteriorToMenu(),Vector2.zero);

					if (hit.collider != null) {
						CharController cc = hit.collider.GetComponentInParent<CharController>();
						if(cc!=null)
						{
							Vector3 v = InputManager.Instance.GetMousePosition;
							v.z =0;
							cc.transform.position = v;

							StartCoroutine(waitframe(cc));
						}

					}
								}
								
								// Use this for initialization
								void Start () {
													camera = Camera.main;

													if(camera==null)
														Debug.LogError("Camera is null!");

													if(menuCamera == null)
														Debug.LogError("menuCamera is null!");

													if(menuCamera.targetTexture == null)
														Debug.LogError("menuCamera render texture is null!");

													CameraHeight = menuCamera.orthographicSize;
													// Width follows the texture's aspect; e.g. size 5
													// with 1600x900 gives about 8.89.
													CameraWidth = CameraHeight * menuCamera.targetTexture.width / menuCamera.targetTexture.height;

													Help.FillComponent(gameObject, ref trans, Help.Fill.Default);
													Help.FillComponent(gameObject, ref pc, Help.Fill.Default);

													pc.OnMouseDrag += () => Drag();
													pc.OnMouseDown += () => Down();

													cam = menuCamera.transform;
								}

								public void OnPointerEnter(PointerEventData eventData)
								{
									inside = true;
								}

								public void OnPointerExit(PointerEventData eventData)
								{
									inside = false;
								}

								IEnumerator WaitEndOfFrame(CharController c)
								{
												yield return new WaitForEndOfFrame();

												c.GoToMenu();
								}
					
								// Update is called once per frame
								void Update () {
										// A release inside the rectangle while a character is the
										// topmost pick moves it to the menu at the end of the
										// frame.
										if(inside && Input.GetMouseButtonUp(0))

									{
									if(InputManager.Instance.TopMost != null)
									{
										PickController p = InputManager.Instance.TopMost;
										if(p.IsCharacter)
										{

						
											StartCoroutine(WaitEndOfFrame(p.GetComponent<CharController>()));
										}
									}
						
								}

					}

					/// <summary>
					/// In the editor, keeps min and max level with the camera and at least one
					/// half-width out from its centre, then draws the allowed region as a box.
					/// </summary>
					void OnDrawGizmos()
					{
						if (menuCamera == null)
							return;
						Gizmos.color = Color.red;

						if(min != null && max != null)
						{

							float CameraWidth = menuCamera.orthographicSize * menuCamera.targetTexture.width / menuCamera.targetTexture.height;

							if(min.position.y != menuCamera.transform.position.y || max.position.y != menuCamera.transform.position.y)
							{
								min.position = new Vector3(min.position.x, menuCamera.transform.position.y, 0);
								max.position = new Vector3(max.position.x, menuCamera.transform.position.y, 0);
							}

							if(min.position.x > menuCamera.transform.position.x - CameraWidth)
							{
								min.position = new Vector3(menuCamera.transform.position.x - CameraWidth, menuCamera.transform.position.y ,0);
							}
							if(max.position.x < menuCamera.transform.position.x + CameraWidth)
							{
								max.position = new Vector3(menuCamera.transform.position.x + CameraWidth, menuCamera.transform.position.y ,0);
							}

							Gizmos.DrawLine(min.position - Vector3.up * menuCamera.orthographicSize, min.position + Vector3.up * menuCamera.orthographicSize);
							Gizmos.DrawLine(max.position - Vector3.up * menuCamera.orthographicSize, max.position + Vector3.up * menuCamera.orthographicSize);

							
							Gizmos.DrawLine(min.position - Vector3.up * menuCamera.orthographicSize, max.position - Vector3.up * menuCamera.orthographicSize);
							Gizmos.DrawLine(min.position + Vector3.up * menuCamera.orthographicSize, max.position + Vector3.up * menuCamera.orthographicSize);
						}
					}
				}
}
