/*
 * Hides or shows the images of items in a horizontal scroll list as they leave or enter the
 * visible span, and loads an item's texture from Resources the first time it is shown. The object
 * holding the ScrollRect listens to scrolling and, in ChangedPosition, sets the show and hide
 * flags on each active item under its content, then calls that item's DisableImagaes, so every
 * item must carry this component too. The pointer and drag handlers keep
 * GlobalVariables.clickedOnGUI true while the list is pressed or dragged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class LazyLoadManager : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler {
	public bool showDisabledElements = false;
	public bool hideDisabledElements = false;

	private ScrollRect scrollR;
	private RectTransform rectTransform;
	private float spacing;

	public GameObject imageObj;
	public string pathForImage = string.Empty;
	private Texture2D texture = null;

	/// <summary>
	/// Set at the start of the load coroutine, so DisableImagaes never starts a second load once
	/// one has begun.
	/// </summary>
	private bool startedLoading = false;

	public List<Image> listOfImagesForDisable;
	private Animator imageAnimator = null;

	/// <summary>
	/// Only the list root has a ScrollRect, and it runs ChangedPosition once right away so that
	/// items already in view show before any scrolling; items instead pick up the Animator on
	/// imageObj.
	/// </summary>
	private void Awake() {
		if(transform.GetComponent<ScrollRect>() != null) {
			scrollR = transform.GetComponent<ScrollRect>();
			GetSpaceing();
			rectTransform = scrollR.transform as RectTransform;

			transform.GetComponent<ScrollRect>().onValueChanged.AddListener(a => {
				ChangedPosition();
			});

			ChangedPosition();
		}
		else if(imageObj != null) {
			imageAnimator = imageObj.GetComponent<Animator>();
		}
	}

	private void GetSpaceing() {
		// Expects the layout group on the first child of the first child, the list content;
		// without one, spacing stays 0.
		if(transform.GetChild(0).GetChild(0).GetComponent<HorizontalOrVerticalLayoutGroup>() != null) {
			spacing = transform.GetChild(0).GetChild(0).GetComponent<HorizontalOrVerticalLayoutGroup>().spacing;
		}
	}

	private void DisableImagaes() {
		if(showDisabledElements) {
			foreach(var i in listOfImagesForDisable) {
				if(!i.enabled) {
					i.enabled = true;
				}
			}

			if(texture == null && pathForImage != string.Empty && !startedLoading) {
				StartCoroutine(LoadImageCorutine());
			}

			if(imageAnimator != null) {
				imageAnimator.SetBool("Show", true);
			}
		}

		if(hideDisabledElements) {
			foreach(var i in listOfImagesForDisable) {
				if(i.enabled) {
					i.enabled = false;
				}
			}
		}
	}

	public void SetPathAndLoad(string path) {
		pathForImage = path;
		texture = Resources.Load(pathForImage) as Texture2D;
		if(texture != null) {
			Sprite s = new Sprite();
			s = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f) );
			imageObj.GetComponent<Image>().enabled = true;
			imageObj.GetComponent<Image>().sprite = s;
		}
	}

	public void ChangedPosition() {
		int numOfColumns = transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).transform.childCount;
		numOfColumns--;
		if(numOfColumns < 0)
			return;

		//startPosition
		float contentXStartPosition = 0f;
		//if there is something outside the screen on left side
		if(scrollR.horizontalNormalizedPosition > 0.001f) {
			// Offset of the viewport's left edge inside the content: content 1000 wide, viewport
			// 300 and position 0.5 give 700 * 0.5 = 350, so the visible span is 350 to 650.
			contentXStartPosition = (scrollR.content.rect.width - rectTransform.rect.width) * scrollR.horizontalNormalizedPosition;
		}
		float contentXEndPosition = contentXStartPosition + rectTransform.rect.width;

		float startX = transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>().rect.width;
		float elementStartPosition = 0f;
		float elementEndPosition = startX + spacing;

		foreach(Transform t in transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).transform) {
			if(t.gameObject.activeSelf) {
				LazyLoadManager item = t.GetComponent<LazyLoadManager>();

				startX = t.GetComponent<RectTransform>().rect.width + spacing;

				elementStartPosition += startX;
				elementEndPosition += startX;

				// An item is hidden only when both of its edges lie past the visible span widened
				// by its own step. With items 100 wide, spacing 10 (step 110) and the span 350 to
				// 650, the first item has start 110 and end 220, both below 460, so it is hidden.
				if((elementStartPosition > contentXEndPosition + startX  &&
				    elementEndPosition > contentXEndPosition + startX) ||
				   (elementStartPosition < contentXStartPosition + startX &&
				    elementEndPosition < contentXStartPosition + startX)) {
					item.hideDisabledElements = true;
					item.showDisabledElements = false;
				}
				else {
					item.hideDisabledElements = false;
					item.showDisabledElements = true;
				}
				item.DisableImagaes();
			}
		}
	}

	public void SetPathForImage(string p) {
		pathForImage = p;
	}

	IEnumerator LoadImageCorutine() {
		startedLoading = true;
		ResourceRequest request = Resources.LoadAsync(pathForImage);
		yield return request;

		texture = request.asset as Texture2D;
		if(texture != null) {
			Sprite s = new Sprite();
			s = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f) );
			imageObj.GetComponent<Image>().enabled = true;

			imageObj.GetComponent<Image>().sprite = s;
		}
	}

	/// <summary>
	/// The coroutine sets startedLoading before its first yield, so the DisableImagaes call below
	/// does not start a second load.
	/// </summary>
	public void LoadImage() {
		StartCoroutine(LoadImageCorutine());
		showDisabledElements = true;
		DisableImagaes();
	}

	public void OnBeginDrag(PointerEventData eventData) {
		GlobalVariables.clickedOnGUI = true;
	}

	public void OnEndDrag(PointerEventData eventData) {
		GlobalVariables.clickedOnGUI = false;
	}

	public void OnPointerDown(PointerEventData eventData) {
		GlobalVariables.clickedOnGUI = true;
	}

	/// <summary>
	/// A press that turns into a drag leaves the flag set until OnEndDrag clears it.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData) {
		if(!eventData.dragging) {
			GlobalVariables.clickedOnGUI = false;
		}
	}
}
