/*
 * Shows or hides the items of a vertically scrolling grid row by row as rows enter or leave the
 * visible span, and loads an item's texture from Resources when it is shown without one. The
 * object holding the ScrollRect reads the column count from its GridLayoutGroup, walks the active
 * items in row-sized steps, decides visibility from each row's first item and copies that decision
 * to the rest of the row. Each item must carry this component, and the pointer handlers keep
 * GlobalVariables.clickedOnGUI true while the grid is pressed or dragged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class LazyLoadVerticalManager : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler {
	public bool showDisabledElements = false;
	public bool hideDisabledElements = false;

	private ScrollRect scrollR;
	private RectTransform rectTransform;
	private float spacing;

	public GameObject imageObj;
	public string pathForImage = string.Empty;
	private Texture2D texture = null;

	/// <summary>
	/// Items per row, taken from the grid's constraintCount in Awake; ChangedPosition advances
	/// through the active items by this amount, one row per step.
	/// </summary>
	private int numOfColumns = 0;

	public List<Image> listOfImagesForDisable;
	private Animator imageAnimator = null;

	private void Awake() {
		if(transform.GetComponent<ScrollRect>() != null) {
			numOfColumns = transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().constraintCount;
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
		if(transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>() != null) {
			// Only the vertical gap between rows is used, since offsets are summed row by row.
			spacing = transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().spacing.y;
		}
	}

	private void DisableImagaes() {
		if(showDisabledElements) {
			foreach(var i in listOfImagesForDisable) {
				if(!i.enabled) {
					i.enabled = true;
				}
			}

			if(texture == null && pathForImage != string.Empty) {
				StartCoroutine(LoadImage());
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
		//startPosition
		float contentXStartPosition = 0f;
		//if there is something outside the screen on top side
		if(scrollR.verticalNormalizedPosition < 1f) {
			float normalizedPosition = 1f - scrollR.verticalNormalizedPosition;
			// verticalNormalizedPosition is 1 at the top, so 1 minus it measures how far down the
			// view has moved: content 2000 high, viewport 500 and position 0.75 give 1500 * 0.25 =
			// 375, a visible span of 375 to 875.
			contentXStartPosition = (scrollR.content.rect.height - rectTransform.rect.height) * Mathf.Max(0f,(1f - scrollR.verticalNormalizedPosition));
		}
		float contentXEndPosition = contentXStartPosition + rectTransform.rect.height;

		float startX = transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize.y;
		float elementStartPosition = 0f;
		float elementEndPosition = startX + spacing;

		var actTransform = new List<Transform>();
		// Inactive children are left out, since the grid lays out only active ones and rows must
		// be counted the same way.
		foreach(Transform t in transform.GetComponent<ScrollRect>().transform.GetChild(0).GetChild(0).transform) {
			if(t.gameObject.activeSelf) {
				actTransform.Add(t);
			}
		}

		for(int i = 0; i < actTransform.Count; i += numOfColumns) {
			var visibility = false;
			var notVisibility = false;

			var t = actTransform[i];

			LazyLoadVerticalManager item = t.GetComponent<LazyLoadVerticalManager>();

			// Both offsets advance by the row's first item height plus spacing; with cells 200
			// high and spacing 20 the step is 220.
			startX = t.GetComponent<RectTransform>().rect.height + spacing;

			elementStartPosition += startX;
			elementEndPosition += startX;

			// A row is hidden only when both its edges fall past the span widened by one step. For
			// the span 375 to 875, the first row (220 to 440) lies below 595 and is hidden, while
			// the second (440 to 660) is shown.
			if((elementStartPosition > contentXEndPosition + startX  &&
			    elementEndPosition > contentXEndPosition + startX) ||
			   (elementStartPosition < contentXStartPosition + startX &&
			    elementEndPosition < contentXStartPosition + startX)) {
				visibility = false;
				notVisibility = true;

				item.hideDisabledElements = true;
				item.showDisabledElements = false;
			}
			else {
				visibility = true;
				notVisibility = false;

				item.hideDisabledElements = false;
				item.showDisabledElements = true;
			}
			item.DisableImagaes();

			//apply the same visibility to the rest of the row
			for(int j = 1; j < numOfColumns; j++) {
				if(i + j < actTransform.Count) {
					Transform rowTransform = actTransform[i+j];
					LazyLoadVerticalManager rowItem = rowTransform.GetComponent<LazyLoadVerticalManager>();

					rowItem.hideDisabledElements = notVisibility;
					rowItem.showDisabledElements = visibility;
					rowItem.DisableImagaes();
				}
			}
		}
	}

	public void SetPathForImage(string p) {
		pathForImage = p;
	}

	IEnumerator LoadImage() {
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
