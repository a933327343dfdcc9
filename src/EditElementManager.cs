/*
 * Runs the in-game editor for placed floor elements, wall elements and floor-cell materials. Each
 * frame, Update reads the mouse. In top view it selects elements by raycast, and it sends clicks
 * on the floating edit buttons (Move, Ok, Rotate, Remove, ColorAll) to their handlers. While Move
 * is held, screen-space mouse motion becomes 10-unit grid steps; a step is kept only when a
 * raycast at the new spot hits the allowed layer. MoveElement and UpdateElementAfterMoveRotate
 * then reposition the element, realign it to wall cells, tint it red when the spot is invalid, and
 * store its last valid position and rotation. Ok either charges for and commits the element or
 * restores that stored state, while Remove deletes it with a half-price refund. The selected
 * element, selected floor cell and drag anchor are shared between these methods through
 * GlobalVariables.house and this class's fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EditElementManager : MonoBehaviour
{
    /// <summary>
    /// Set true only when a mouse press hits the Move button. While it stays true and the button is
    /// held, Update calls MoveBtnPressing every frame. Any other edit button and every mouse
    /// release clear it.
    /// </summary>
    private bool movePressed = false;
	
	/// <summary>
	/// Raised by FindElementObject when a tap selects an element, and cleared on mouse release.
	/// Update checks it after FindElementOnFloor, so the release that selects an element does not
	/// also trigger MoveToFloorCell in the same frame.
	/// </summary>
	private bool findingHouseElement = false;
	private Transform editElementButtons;
	/// <summary>
	/// World position the edit buttons ease toward in Update. Its y is overwritten with
	/// heightOfEditButtons, so only x and z track the element's center.
	/// </summary>
	public Vector3 editElementPosition;

	private RaycastHit hit;
	/// <summary>
	/// Screen-space anchor for drags and for telling taps from drags. The grid-step calculators
	/// measure mouse travel from it and reset it after each accepted step, so every further step
	/// needs a fresh half-cell of motion.
	/// </summary>
	private Vector3 lastMousePosition;
	/// <summary>
	/// Height the edit buttons are held at; written by SetEditElementHeightPosition and applied to
	/// the lerp target each frame.
	/// </summary>
	private float heightOfEditButtons = 0;

	/// <summary>
	/// Reset on every mouse release; MoveToFloorCell ignores taps while it is true.
	/// </summary>
	public bool moveing = false;

	void Start ()
    {
		// Update and the scale and height setters use this cached transform. GameObject.Find
		// returns null when no active object has this name, and reading transform would then
		// throw.
		editElementButtons = GameObject.Find ("EditElementButtons").transform;
	}
	
	void Update ()
    {
		// Selection and tap-to-move are skipped in frames where the click has been claimed by the
		// GUI. The flag is raised below when an edit button is hit and cleared on release.
		if (!GlobalVariables.clickedOnGUI)
        {
            // FindElementOnFloor runs first, so a tap that selects an element raises
            // findingHouseElement before the tap-to-move check below reads it.
            if (SC.cameraManager.lookFromTop)
            {
                FindElementOnFloor();
            }

            if (SC.houseManager.editElement && !findingHouseElement)
            {
                MoveToFloorCell();
            }
        }

		// Eases the buttons toward the target, covering deltaTime × 10 of the remaining gap per
		// frame. For example, at 60 frames per second that is about 0.17 of the gap. Easing stops
		// once the buttons are within 0.1 units.
		if (Vector3.Distance (editElementButtons.transform.position, editElementPosition) > 0.1f)
        {
			editElementPosition.y = heightOfEditButtons;
			editElementButtons.transform.position = Vector3.Lerp (editElementButtons.transform.position, editElementPosition, Time.deltaTime * 10f);
		}

		// A press counts as an edit-button click only while the buttons' animator has Open set and
		// the cursor ray hits the edit-buttons layer. The name of the hit object picks the action.
		if (Input.GetMouseButtonDown (0) && SC.menuManager.editElementBtns.GetComponent<Animator> ().GetBool ("Open") && Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerEditElementsBtns))
        {
			// Cleared first so that pressing any button other than Move ends a previous drag
			// state.
			movePressed = false;
			// Claiming the click for the GUI stops selection and tap-to-move until the button is
			// released.
			GlobalVariables.clickedOnGUI = true;
			switch (hit.transform.name)
            {
			    case "Move":
				    movePressed = true;
				    // The press position becomes the drag anchor that CalculateFloorCellPos and
				    // CalculateNewFloorCellPosition measure from.
				    lastMousePosition = Input.mousePosition;
				    if (SoundManager.Instance != null)
				    {
					    SoundManager.Instance.ClickAudio();
				    }
			        break;
			    case "Ok":
				    OkBtnPressed();
				    if (SoundManager.Instance != null)
				    {
					    SoundManager.Instance.ClickAudio();
				    }
			        break;
			    case "Rotate":
				    RotateBtnPressed();
				    if (SoundManager.Instance != null)
				    {
					    SoundManager.Instance.ClickAudio();
				    }
			        break;
			    case "Remove":
				    RemoveBtnPressed();
				    if (SoundManager.Instance != null)
				    {
					    SoundManager.Instance.ClickAudio();
				    }
			        break;
			    case "ColorAll":
				    ColorizeAllFloorCells();
				    if (SoundManager.Instance != null)
				    {
					    SoundManager.Instance.ClickAudio();
				    }
			        break;
			}
		}

		// Runs every frame while the button is held after Move, so each frame can add at most one
		// step per axis.
		if (Input.GetMouseButton (0) && movePressed)
        {
			MoveBtnPressing ();
		}

		// A release ends every gesture. After an element drag the camera refocuses on the
		// element's center; material drags do not refocus. Camera movement, which the step
		// calculators switch off during a drag, is restored.
		if (Input.GetMouseButtonUp (0))
        {
			findingHouseElement = false;
			if (movePressed && !SC.houseManager.editMaterial)
            {
				SC.cameraManager.SetPositionToFocus (GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel ());
			}
			movePressed = false;
			SC.cameraManager.moveCamera = true;
			GlobalVariables.clickedOnGUI = false;
			moveing = false;
		}
	}
   
	/// <summary>
	/// Acts only when a floor cell is selected. It reads that cell's current material from the
	/// floor-material dictionary and multiplies its price by the main room's floor-cell count, so
	/// price 5 over 40 cells gives 200. It then opens question popup 12.
	/// </summary>
	private void ColorizeAllFloorCells()
    {
		if (GlobalVariables.house.currentSelectedFloorCell != null)
        {
			HouseMaterial hMaterial = GlobalVariables.dicOfFloorMaterials[GlobalVariables.house.currentSelectedFloorCell.currentMatID];
			int price = hMaterial.price * GlobalVariables.house.mainRoom.listOfFloorCellsForRoom.Count;
			SC.popUpManager.ShowPopWithQuestion(12, "", true, true);
		}
	}

	/// <summary>
	/// Deletes either the selected floor material or the selected element, then leaves edit mode
	/// and hides the edit buttons and grid. The UI it returns to depends on how editing began.
	/// </summary>
	private void RemoveBtnPressed ()
    {
		if (SC.houseManager.editMaterial)
        {
			RemoveCurrentFloorCellMaterial ();
		}
        else
        {
			RemoveHouseElement ();
		}
		SC.houseManager.EditElement (false);
		SC.menuManager.ShowEditElementBtns (false);
		SC.houseManager.ShowGrid (false);

		// Editing started from a quest or by the human manager: the full in-game menu comes back
		// and the top view is left. Otherwise the previous scroll is shown.
		if (SC.questManager.settingElementFromQuest)
        {
			SC.humanManager.editElement = false;
			SC.menuManager.ShowAllButtonsInIngameMenu (true);
			SC.cameraManager.LookFromTop (false);
			SC.menuManager.ShowEditElementBtns(false);
		}
        else
        {
			if (!SC.humanManager.editElement)
            {
				SC.menuManager.ShowPreviousScroll();
			}
            else
            {
				SC.humanManager.editElement = false;
				SC.menuManager.ShowAllButtonsInIngameMenu (true);
				SC.cameraManager.LookFromTop (false);
				SC.menuManager.ShowEditElementBtns (false);
			}
		}
		// Cleared in every case, so the next edit does not inherit the quest origin.
		SC.questManager.settingElementFromQuest = false;
	}

	/// <summary>
	/// Walks only the current floor's elements whose creation is finished. Cash registers holding
	/// cash show or hide their Money animation. On hiding, the bool is cleared and the Hide trigger
	/// is also fired. Racks fire Empty or Show on their PanelHolder when enabling, and always Show
	/// when disabling. SellClothes follows the enable flag only when the rack has clothes. Each
	/// such element needs child objects with these exact names.
	/// </summary>
	public void EnablePiggyBanksAndRackPanels (bool enable)
    {
		Floor currentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];
		foreach (ElementObject eo in currentFloor.listOfElements)
        {
			if (eo.finishCreation)
            {
				if (eo.cashRegister && eo.amountOfCash > 0)
                {
					if (enable)
                    {
						eo.refToModel.transform.Find ("Money").GetComponent<Animator> ().SetBool ("Show", true);
					}
                    else
                    {
						eo.refToModel.transform.Find ("Money").GetComponent<Animator> ().SetBool ("Show", false);
						eo.refToModel.transform.Find ("Money").GetComponent<Animator> ().SetTrigger ("Hide");
					}
				}
				if (eo.rackForDresses)
                {
					if (enable)
                    {
						if (eo.refToRackManager.countOfClothes == 0)
                        {
							eo.refToModel.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Empty");
						}
                        else
                        {
							eo.refToModel.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Show");
						}
					}
                    else
                    {
						eo.refToModel.transform.Find ("PanelHolder").gameObject.GetComponent<Animator> ().SetTrigger ("Show");
					}
					if (eo.refToRackManager.countOfClothes > 0)
                    {
						eo.refToModel.transform.Find ("SellClothes").gameObject.GetComponent<Animator> ().SetBool ("Show", enable);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reverts the selected cell to its prevMatID, then sets prevMatID to the room's starting floor
	/// material. The order matters: the old value must be read before it is overwritten. Afterwards
	/// the grid is reset and the cell selection is cleared.
	/// </summary>
	private void RemoveCurrentFloorCellMaterial ()
    {
		GlobalVariables.house.mainRoom.SetMaterialOnFloorCell (GlobalVariables.house.currentSelectedFloorCell.id, GlobalVariables.house.currentSelectedFloorCell.prevMatID);
		GlobalVariables.house.currentSelectedFloorCell.prevMatID = GlobalVariables.house.mainRoom.startFloorMat;
		GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor].ResetGrid ();
		GlobalVariables.house.currentSelectedFloorCell = null;
	}

	/// <summary>
	/// Floor elements are removed from the customers manager, the floor and storage. Wall elements
	/// instead release their wall cells before leaving the floor. The selection is cleared at the
	/// end in both cases.
	/// </summary>
	private void RemoveHouseElement ()
    {
		Floor currentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];
		ElementObject eo = GlobalVariables.house.currentSelectedElement;
		if (eo.isHouseElement)
        {
			
			SC.customersManger.RemoveHouseElement (eo);
			currentFloor.RemoveElement (eo.id);
			SC.storageManager.RemoveElement (eo);

			if (eo.purchased)
            {
				// Half the price, rounded by Mathf.RoundToInt, which sends .5 to the even
				// neighbour. A price of 25 gives 12.5, which becomes 12; a price of 30 gives 15.
				int moneyForReturn = Mathf.RoundToInt (eo.price / 2f);
				MoneyManager.Instance.AddMoney (moneyForReturn, "SellItem", eo.XML_ID.ToString());
				SC.particleManager.LerpParticle (eo.refToModel.transform, SC.cameraManager.endHolderForCoins, "Coins", moneyForReturn);

				if (eo.rackForDresses)
                {
					if (eo.refToRackManager != null && eo.refToRackManager.currentOrder != null && eo.refToRackManager.countOfClothes > 0)
                    {
						// Worked example: itemSellPrice 7 and 3 clothes give 21 / 2 = 10.5, which
						// rounds to 10.
						ClothesOrder co = eo.refToRackManager.currentOrder;
						int count = eo.refToRackManager.countOfClothes;
						// Half the clothes' sell price, rounded as the element's refund is.
						int sumToReturn = Mathf.RoundToInt (co.itemSellPrice * count / 2f);
						MoneyManager.Instance.AddMoney (sumToReturn, "SellAllClothesFromRack", co.XML_ID.ToString());
					}
				}
			}
		}
        else
        {
			// The cells become visible again and each one drops its link to this element before
			// the element leaves the floor's wall-element list.
			eo.ShowHideWallCells (true); 
			foreach (WallCell wc in eo.onStickyWallCells)
            {
				wc.refToWallElement = null;
			}
			currentFloor.RemoveWallElement (eo.id);
		}
		GlobalVariables.house.currentSelectedElement = null;
	}

	//set height position for editButton
	public void SetEditElementHeightPosition(float y)
    {
		// Stores the height for Update's lerp and also moves the buttons to it at once, so they do
		// not glide vertically.
		heightOfEditButtons = y;
		Vector3 pos = editElementButtons.transform.position;
		pos.y = heightOfEditButtons;
		editElementButtons.transform.position = pos;
	}

	public void SetScaleForEditButtons (Vector3 scale)
    {
		// Applied directly; unlike position, scale is not eased.
		editElementButtons.transform.localScale = scale;
	}

	/// <summary>
	/// In material mode this acts only when the selected material's category is "Floors". The
	/// stepped position is flattened to y 0 to find a cell, and the material moves only when that
	/// cell differs from the one holding it. Outside material mode the selected element is stepped
	/// instead.
	/// </summary>
	private void MoveBtnPressing ()
    {
		if (SC.houseManager.editMaterial)
        {
			if (SC.scrollManger.GetCurrentSelectedHouseMaterial ().category == "Floors")
            {
				Vector3 positionToMove = CalculateNewFloorCellPosition ();
				positionToMove.y = 0;
				FloorCell fc = GlobalVariables.house.mainRoom.ReturnFloorCell (positionToMove);
				// ReferenceEquals skips the move while the drag has not yet left the current cell.
				if (fc != null && !object.ReferenceEquals(fc, GlobalVariables.house.currentSelectedFloorCell))
                {
					MoveMaterialFromFloorCell (GlobalVariables.house.currentSelectedFloorCell, fc);
				}
			}
		} else {
			Vector3 positionToMove = CalculateFloorCellPos ();
			MoveElement (positionToMove);
		}
		// Called on every drag frame, not only when a step is taken.
		SC.scrollManger.DontShowButtons ();
	}

	/// <summary>
	/// Projects the selected cell to screen space, shifts it by last minus current mouse position,
	/// and converts it back to world space. The mouse position has z 0, so the point keeps the
	/// cell's depth from the camera. Each axis then steps by 10 when the projected point is more
	/// than 5 away, which is half a cell. The z axis is checked before x, so a diagonal drag can
	/// step both axes in one frame.
	/// </summary>
	private Vector3 CalculateNewFloorCellPosition ()
    {
		Camera mainCam = SC.cameraManager.mainCamera;
		// Switched off so the drag moves the cell instead of the camera. It is restored on release
		// in Update.
		SC.cameraManager.moveCamera = false;

		Vector3 mousePos = Input.mousePosition;
		ElementObject eo = GlobalVariables.house.currentSelectedFloorCell;

		Vector3 startPos = mainCam.WorldToScreenPoint (eo.refToModel.transform.position);
		Vector3 diff = lastMousePosition - mousePos;
		Vector3 matNewPos = mainCam.ScreenToWorldPoint (startPos + diff);
		Vector3 correctedPos = eo.refToModel.transform.position;

		// Worked example: cell z 30 and projected z 23 give a difference of 7, which is more than
		// 5. Since 30 − 23 is positive, z becomes 40. The inverted mouse delta and this sign test
		// cancel, so the step follows the drag direction.
		if (Mathf.Abs (correctedPos.z - matNewPos.z) > 5)
        {
			bool movedZ = false;
			Vector3 prevPos = correctedPos;
			if (correctedPos.z - matNewPos.z < 0)
            {
				correctedPos.z -= 10;
			}
            else
            {
				correctedPos.z += 10;
			}
			// A ray through the stepped point's screen position must hit the current floor's grid
			// layer. Otherwise the step is undone, which keeps cells inside the grid. An accepted
			// step resets the anchor.
			if (Physics.Raycast (mainCam.ScreenPointToRay (mainCam.WorldToScreenPoint (correctedPos)), out hit, Mathf.Infinity, GlobalVariables.listOfGridLayers[GlobalVariables.house.currentFloor]))
            {
				movedZ = true;
				lastMousePosition = Input.mousePosition;
			}
			if (!movedZ)
            {
				correctedPos = prevPos;
			}
		}

		// Starts from the z result above, so the x check uses a position that may already have
		// stepped.
		if (Mathf.Abs (correctedPos.x - matNewPos.x) > 5)
        {
			bool movedX = false;
			Vector3 prevPos = correctedPos;
			if (correctedPos.x - matNewPos.x < 0)
            {
				correctedPos.x -= 10;
			}
            else
            {
				correctedPos.x += 10;
			}
			if (Physics.Raycast (mainCam.ScreenPointToRay (mainCam.WorldToScreenPoint (correctedPos)), out hit, Mathf.Infinity, GlobalVariables.listOfGridLayers[GlobalVariables.house.currentFloor]))
            {
				movedX = true;
				lastMousePosition = Input.mousePosition;
			}
			if (!movedX)
            {
				correctedPos = prevPos;
			}
		}
		return correctedPos;
	}

	/// <summary>
	/// Same stepping scheme as CalculateNewFloorCellPosition, but for the selected element. The
	/// step starts from GetCurrentPosition, while the distance test uses the model transform's
	/// position. Sticky elements must land on the floor-cell layer; other elements must land on the
	/// current floor's grid layer.
	/// </summary>
	private Vector3 CalculateFloorCellPos ()
    {
		Camera mainCam = SC.cameraManager.mainCamera;
		SC.cameraManager.moveCamera = false;

		Vector3 mousePos = Input.mousePosition;
		ElementObject eo = GlobalVariables.house.currentSelectedElement;

        Vector3 startPos = mainCam.WorldToScreenPoint (eo.GetCurrentPosition ());
		Vector3 diff = lastMousePosition - mousePos;
		Vector3 matNewPos = mainCam.ScreenToWorldPoint (startPos + diff);
		Vector3 correctedPos = eo.GetCurrentPosition ();

		if (Mathf.Abs (eo.refToModel.transform.position.z - matNewPos.z) > 5)
        {
			bool movedZ = false;
			Vector3 prevPos = correctedPos;
			if (eo.refToModel.transform.position.z - matNewPos.z < 0)
            {
				correctedPos.z -= 10;
			}
            else
            {
				correctedPos.z += 10;
			}

			// Sticky elements are checked against individual floor cells rather than the floor's
			// grid layer.
			if (eo.stickyElement)
            {
				if (Physics.Raycast (mainCam.ScreenPointToRay (mainCam.WorldToScreenPoint (correctedPos)), out hit, Mathf.Infinity, GlobalVariables.layerFloorCell))
                {
					movedZ = true;
					lastMousePosition = Input.mousePosition;
				}
			}
            else if (Physics.Raycast (mainCam.ScreenPointToRay (mainCam.WorldToScreenPoint (correctedPos)), out hit, Mathf.Infinity, GlobalVariables.listOfGridLayers[GlobalVariables.house.currentFloor]))
            {
				movedZ = true;
				lastMousePosition = Input.mousePosition;
			}

			if (!movedZ)
            {
				correctedPos = prevPos;
			}
		}

		if (Mathf.Abs (eo.refToModel.transform.position.x - matNewPos.x) > 5)
        {
			bool movedX = false;
			Vector3 prevPos = correctedPos;
			if (eo.refToModel.transform.position.x - matNewPos.x < 0)
            {
				correctedPos.x -= 10;
			}
            else
            {
				correctedPos.x += 10;
			}
			if (eo.stickyElement)
            {
				if (Physics.Raycast (mainCam.ScreenPointToRay (mainCam.WorldToScreenPoint (correctedPos)), out hit, Mathf.Infinity, GlobalVariables.layerFloorCell))
                {
					movedX = true;
					lastMousePosition = Input.mousePosition;
				}
			}
            else if (
                Physics.Raycast(
                    mainCam.ScreenPointToRay (
                        mainCam.WorldToScreenPoint (correctedPos)),
                        out hit, 
                        Mathf.Infinity, 
                        GlobalVariables.listOfGridLayers[GlobalVariables.house.currentFloor])
                )
            {
				movedX = true;
				lastMousePosition = Input.mousePosition;
			}
			if (!movedX)
            {
				correctedPos = prevPos;
			}
		}
		return correctedPos;
		
	}
	
	/// <summary>
	/// Chooses a move strategy from two flags. Wall elements (not house, sticky) use
	/// MoveWallElement. Plain floor elements move only when a floor cell exists at the target.
	/// Sticky floor elements use MoveStickyHouseElement. An element matching none of these is not
	/// moved, but it is still refreshed by the calls below.
	/// </summary>
	public void MoveElement (Vector3 positionToMove)
    {
		ElementObject eo = GlobalVariables.house.currentSelectedElement;
		if (!eo.isHouseElement && eo.stickyElement)
        {
			MoveWallElement (positionToMove);
		}
		if (eo.isHouseElement && !eo.stickyElement)
        {
			FloorCell fc = GlobalVariables.house.mainRoom.ReturnFloorCell (positionToMove);
			if (fc != null)
            {
				eo.SetCurrentPosition (positionToMove);
			}
		}
		if (eo.isHouseElement && eo.stickyElement)
        {
			MoveStickyHouseElement (positionToMove);
		}
		
		UpdateElementAfterMoveRotate (eo);
		// Runs after every move attempt, whether or not the position changed.
		eo.DisablePositionForHumans ();
	}

	/// <summary>
	/// Re-targets the edit buttons, moves the grid highlight, and checks the spot once. That one
	/// result drives the red tint, stacking onto or off a holder, and whether the current pose is
	/// saved as the valid one.
	/// </summary>
	public void UpdateElementAfterMoveRotate(ElementObject elementToUpdate)
	{
		editElementPosition = elementToUpdate.CalculateCenterOfModel ();
		GlobalVariables.house.FocusCurrentSelectedElementOnGrid (elementToUpdate.refToModel);
		
		bool correctPos = elementToUpdate.IsOnCorrectPosition ();
		
		SC.materialManager.GlowElementToRed (!correctPos, elementToUpdate);
		// An upper element rides on its holder's transform, so its stored current position is
		// re-read from its model's world position.
		if (elementToUpdate.isHolderForUpperElement && elementToUpdate.refToUpperElement != null)
		{
			elementToUpdate.refToUpperElement.SetCurrentPosition (elementToUpdate.refToUpperElement.refToModel.transform.position);
		}
		// An "up" element on an invalid spot may be overlapping a holder. If
		// ReturnCollidingElements gives a holder with a free slot, the element is parented under
		// that holder's HolderForUpperElements child at local zero, and both sides record the
		// link.
		if (elementToUpdate.up && !correctPos)
		{
			ElementObject eoUp = elementToUpdate.ReturnCollidingElements ();
			
			if (eoUp != null)
			{
				if (eoUp.isHolderForUpperElement)
				{
					if (eoUp.refToUpperElement == null)
					{
						elementToUpdate.refToHolderElement = eoUp;
						elementToUpdate.refToModel.transform.SetParent (eoUp.refToModel.transform.Find ("HolderForUpperElements").transform);
						elementToUpdate.refToModel.transform.localPosition = Vector3.zero;
						elementToUpdate.SetCurrentPosition (elementToUpdate.refToModel.transform.position);
						eoUp.refToUpperElement = elementToUpdate;
					}
				}
			}
		}
		// An "up" element on a valid spot: the loop finds the holder claiming it, keeping the last
		// match. A downward ray from 10 units above then looks for a holder underneath. If none is
		// found but a holder still claims the element, the element is reparented to the holder's
		// parent and the claim is dropped.
		if (elementToUpdate.up && correctPos)
		{
			int indexOfElementThatHoldsCurrentElement = -1;
			
			Floor currentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];
			for (int x = 0; x < currentFloor.listOfElements.Count; x++)
			{
				if (currentFloor.listOfElements[x].refToUpperElement != null)
				{
					if (currentFloor.listOfElements [x].refToUpperElement.id == elementToUpdate.id)
					{
						indexOfElementThatHoldsCurrentElement = x;
					}
				}
			}

			Vector3 rayStart = elementToUpdate.refToModel.transform.position;
			rayStart.y += 10;

			bool holderExists = false;
			RaycastHit hit1;
			if (Physics.Raycast (rayStart, -Vector3.up, out hit1, Mathf.Infinity, GlobalVariables.layerHolder))
			{
				Debug.DrawRay(rayStart, -Vector3.up * 20f, Color.red, 20f);
				
				holderExists = true;
			}
			
			if (!holderExists && indexOfElementThatHoldsCurrentElement != -1)
			{
				ElementObject holderElement = currentFloor.listOfElements [indexOfElementThatHoldsCurrentElement];
				elementToUpdate.refToModel.transform.SetParent (holderElement.refToModel.transform.parent);
				holderElement.refToUpperElement = null;
				currentFloor.dicOfElements.Remove (holderElement.id);
				currentFloor.dicOfElements.Add (holderElement.id, holderElement);
			}
		}
		
		// Only a valid spot is saved as the correct position and rotation that SetHouseElement
		// restores on Ok. Wall elements store a new list, so later edits to onStickyWallCells
		// leave the saved cells unchanged.
		if (correctPos)
		{
			elementToUpdate.SetCorrectPosition (elementToUpdate.GetCurrentPosition ());
			elementToUpdate.SetCorrectRotation (elementToUpdate.GetCurrentRotation ());
			if (!elementToUpdate.isHouseElement)
			{
				elementToUpdate.onCorrectStickyWallCells = new List<WallCell>(elementToUpdate.onStickyWallCells);
			}
			// A carried upper element saves its valid position together with its holder.
			if (elementToUpdate.isHolderForUpperElement && elementToUpdate.refToUpperElement != null)
			{
				elementToUpdate.refToUpperElement.SetCorrectPosition (elementToUpdate.refToUpperElement.GetCurrentPosition ());
			}
		}
		// The inspector component, when present, is given the updated element.
		if (elementToUpdate.refToModel.GetComponent<ElementObjectInspector> () != null)
		{
			elementToUpdate.refToModel.GetComponent<ElementObjectInspector> ().UpdateElementObject (elementToUpdate);
		}
		SC.houseManager.UpdateRotationPosition ();
	}

	/// <summary>
	/// Moves a sticky floor element. If ResetPositionPosition reports true, the model goes back to
	/// its previous position; otherwise its rotation is recomputed from the walls. The
	/// wall-rotation pass and the wall-cell list refresh run in both cases; the list is replaced
	/// only when the query returns non-null.
	/// </summary>
	public void MoveStickyHouseElement (Vector3 changePositionTo)
    {
		ElementObject eo = GlobalVariables.house.currentSelectedElement;
		Vector3 prevPosition = eo.refToModel.transform.position;
		eo.SetCurrentPosition (changePositionTo);
		bool positionChanged = eo.ResetPositionPosition ();
		if (positionChanged)
        {
			eo.SetCurrentPosition (prevPosition);
		}
        else
        {
			UpdateStickyElementRotation ();
		}
		UpdateWallElementRotation ();
		List<WallCell> wallElements = eo.ReturnWallCellsWhereIsElement (false);
		if (wallElements != null)
        {
			eo.onStickyWallCells = new List<WallCell> (wallElements);
		}
		
		Vector3 start = eo.refToModel.transform.position; 
		Vector3 fwd = eo.refToModel.transform.forward;
		// A forward ray of at most 10 units onto the wall layer puts the child "Model" at the hit
		// point. The visual then sits flush against the wall while the root stays on the grid.
		if (Physics.Raycast (start, fwd, out hit, 10, GlobalVariables.layerWall))
        {
			eo.refToModel.transform.Find ("Model").transform.transform.position = hit.point;
		}
	}

	/// <summary>
	/// Moves a wall element. A rejected move restores the previous position. An accepted one
	/// releases the old wall cells, recomputes the rotation, writes it straight into the local y
	/// angle, and then links and hides the cells of the correct wall. Unlinking comes before
	/// relinking, so a cell shared by the old and new spots ends up linked.
	/// </summary>
	public void MoveWallElement (Vector3 changePositionTo)
    {
		ElementObject eo = GlobalVariables.house.currentSelectedElement;
		Vector3 prevPosition = eo.refToModel.transform.position;
		eo.SetCurrentPosition (changePositionTo);
        print("changePositionTo " + changePositionTo);
		bool positionChanged = eo.ResetPositionPosition ();
		if (positionChanged)
        {
			
			eo.SetCurrentPosition (prevPosition);
		}
        else
        {
			eo.ShowHideWallCells (true);
			foreach (WallCell wc in eo.onStickyWallCells)
            {
				wc.refToWallElement = null;
			}
			
			UpdateWallElementRotation ();
			eo.refToModel.transform.localEulerAngles = new Vector3 (0, eo.GetCurrentRotation (), 0);
			eo.onStickyWallCells = new List<WallCell> (eo.ReturnWallCellsFromCorrectWall());
			foreach (WallCell wc in eo.onStickyWallCells)
            {
				wc.refToWallElement = eo;
			}
			eo.ShowHideWallCells (false);
		}
	}
	
	/// <summary>
	/// Rotates a sticky element to face its wall. Elements covering more than one space always hide
	/// the rotate button and take their facing from the wall cells under their center. Single-space
	/// elements show the button only when they touch more than one wall.
	/// </summary>
	private void UpdateStickyElementRotation ()
    {
		ElementObject wm = GlobalVariables.house.currentSelectedElement;
		bool onlyOneWall = wm.IsElementOnOneWall ();
		List<WallCell> wallCells = wm.ReturnWallCellsWhereIsElement (false);
		if (wm.coverMoreThanOneSpace)
        {
			List<WallCell> wallCellsForCenterOfElement = new List<WallCell> (wm.FindWallCellsWhereIsWallElement(false, false, true, false));
			SC.menuManager.ShowEditElementRotateBtn (false);
			
			WallCell rot90 = null;
			WallCell notRot90 = null;
			
			// rot90 ends up as the last center cell facing the element's direction, and notRot90
			// as the last one facing elsewhere.
			foreach (WallCell wc in wallCellsForCenterOfElement)
            {
				if (wm.direction == wc.direction)
                {
					rot90 = wc;
				}
                else
                {
					notRot90 = wc;
				}
			}
			bool disabledCell = false;
			bool nonDisabledCell = false;
			// disabledCell becomes true when any center cell belongs to a wall whose
			// wallForDisable is false; nonDisabledCell marks the opposite case.
			foreach (WallCell wc in wallCellsForCenterOfElement)
            {
				if (!wc.refToParentWall.wallForDisable)
                {
					disabledCell = true;
				}
                else
                {
					nonDisabledCell = true;
				}
			}
			
			// At a corner, the result is the second wall in the order W→N→E→S→W. For example,
			// rot90 W with notRot90 N gives N. Without the disabledCell flag, only a W/S pair in
			// either order is handled, and it gives W. With zero center cells the rotation is left
			// as it was.
			if (wallCellsForCenterOfElement.Count >= 2)
            {
				if (disabledCell)
                {
					if (rot90 != null && notRot90 != null)
					{
						if (rot90.direction == 'W' && notRot90.direction == 'N')
						{
							wm.SetCurrentRotation ('N');
						}
						if (rot90.direction == 'N' && notRot90.direction == 'E')
						{
							wm.SetCurrentRotation ('E');
						}
						if (rot90.direction == 'E' && notRot90.direction == 'S')
						{
							wm.SetCurrentRotation ('S');
						}
						if (rot90.direction == 'S' && notRot90.direction == 'W')
						{
							wm.SetCurrentRotation ('W');
						}
					}
				}
                else
                {
					if ((wallCellsForCenterOfElement [0].direction == 'W' && wallCellsForCenterOfElement [1].direction == 'S') ||
						wallCellsForCenterOfElement [0].direction == 'S' && wallCellsForCenterOfElement [1].direction == 'W')
                    {
						wm.SetCurrentRotation ('W');
					}
				}
			}
			if (wallCellsForCenterOfElement.Count == 1)
            {
				wm.SetCurrentRotation (wallCellsForCenterOfElement [0].direction);
			}
		}
        else
        {
			
			if (onlyOneWall)
            {
				SC.menuManager.ShowEditElementRotateBtn (false);
			}
            else
            {
				SC.menuManager.ShowEditElementRotateBtn (true);
			}
			List<WallCell> correctStickyWallCells = wm.ReturnWallCellsFromCorrectWall();
			// Cells on the correct wall, when there are any, replace the computed list and set a
			// first rotation. The test below may then flip it.
			if (correctStickyWallCells != null && correctStickyWallCells.Count != 0)
            {
				wallCells.Clear();
				wallCells.AddRange(correctStickyWallCells);
				wm.SetCurrentRotation (wallCells[0].GetCurrentRotation());
			}
			// Within 0.5 units of any of the cells, the element takes the first cell's rotation;
			// otherwise it faces the opposite way. For example, a cell rotation of 90 gives 270.
			// Both branches read wallCells[0], so the list must not be empty here.
			bool isOnFrontOfWallCell = false;
			foreach (WallCell wc in wallCells)
            {
				
				if (Vector3.Distance (wc.GetCurrentPosition (), wm.GetCurrentPosition ()) < 0.5f)
                {
					isOnFrontOfWallCell = true;
				}
			}

			if (isOnFrontOfWallCell)
            {
				wm.SetCurrentRotation (wallCells [0].GetCurrentRotation ());
			}
            else
            {
				wm.SetCurrentRotation (wallCells [0].GetCurrentRotation () + 180);
			}
		}
	}
	
	/// <summary>
	/// Sets a wall element's rotation from the cells it occupies. On a single wall it takes the
	/// first cell's rotation and hides the rotate button. Multi-space elements align only when
	/// exactly two center cells are found. Every other element takes the first cell of
	/// ReturnWallCellsWhereIsElement(true), and sinks hide the rotate button.
	/// </summary>
	public void UpdateWallElementRotation ()
    {
		ElementObject wm = GlobalVariables.house.currentSelectedElement;
		bool onlyOneWall = wm.IsElementOnOneWall ();
		List<WallCell> wallCells = wm.ReturnWallCellsWhereIsElement (false);

		if (onlyOneWall)
        {
			SC.menuManager.ShowEditElementRotateBtn (false);
			wm.SetCurrentRotation (wallCells [0].GetCurrentRotation ());
		}
        else if (wm.coverMoreThanOneSpace)
        {
			SC.menuManager.ShowEditElementRotateBtn (false);
			WallCell rot90 = null;
			WallCell notRot90 = null;
			List<WallCell> wallCellsForCenterOfElement = new List<WallCell> (wm.FindWallCellsWhereIsWallElement(false, false, true, false));
			foreach (WallCell wc in wallCellsForCenterOfElement)
            {
				if (wm.direction == wc.direction)
                {
					rot90 = wc;
				}
                else
                {
					notRot90 = wc;
				}
			}
			print ("wallCellsForCenterOfElement.Count  " + wallCellsForCenterOfElement.Count);
			if (wallCellsForCenterOfElement.Count == 2)
            {
				// Two-space elements at a corner follow the same W→N→E→S→W rule as
				// UpdateStickyElementRotation.
				if (wm.covetSpace == 2)
                {
					if (rot90.direction == 'W' && notRot90.direction == 'N')
					{
						wm.SetCurrentRotation ('N');
					}
					if (rot90.direction == 'N' && notRot90.direction == 'E')
					{
						wm.SetCurrentRotation ('E');
					}
					if (rot90.direction == 'E' && notRot90.direction == 'S')
					{
						wm.SetCurrentRotation ('S');
					}
					if (rot90.direction == 'S' && notRot90.direction == 'W')
					{
						wm.SetCurrentRotation ('W');
					}
				}
				// Three-space elements at a corner are shifted one cell (10 units) along the other
				// wall instead of being rotated. For example, a W/N or E/N pair moves z by −10,
				// and S/W or N/W moves x by +10.
				if (wm.covetSpace == 3)
                {
					print ("currentElementOnWallCell.direction " + rot90.direction);
					if ((rot90.direction == 'W' && notRot90.direction == 'N') ||
						(rot90.direction == 'E' && notRot90.direction == 'N'))
                    {
						Vector3 pos = wm.GetCurrentPosition ();
						pos.z -= 10;
						wm.SetCurrentPosition (pos);
					}
					if ((rot90.direction == 'W' && notRot90.direction == 'S') ||
						(rot90.direction == 'E' && notRot90.direction == 'S'))
                    {
						Vector3 pos = wm.GetCurrentPosition ();
						pos.z += 10;
						wm.SetCurrentPosition (pos);
					}
					if ((rot90.direction == 'S' && notRot90.direction == 'W') ||
						(rot90.direction == 'N' && notRot90.direction == 'W'))
                    {
						Vector3 pos = wm.GetCurrentPosition ();
						pos.x += 10;
						wm.SetCurrentPosition (pos);
					}
					if ((rot90.direction == 'S' && notRot90.direction == 'E') ||
						(rot90.direction == 'N' && notRot90.direction == 'E'))
                    {
						Vector3 pos = wm.GetCurrentPosition ();
						pos.x -= 10;
						wm.SetCurrentPosition (pos);
					}
				}
			}
		}
        else
        {
			// The list is replaced by a new query, so clearing the old one only affects the list
			// that query returned.
			wallCells.Clear ();
			wallCells = wm.ReturnWallCellsWhereIsElement (true);
			wm.SetCurrentRotation(wallCells [0].GetCurrentRotation());
			if (wm.isSink)
            {
				SC.menuManager.ShowEditElementRotateBtn (false);
			}
            else
            {
				SC.menuManager.ShowEditElementRotateBtn (true);
			}
		}
	}

	/// <summary>
	/// Commits the current edit. If placement fails because money ran out, edit mode stays open. On
	/// success, the grid highlight is cleared with (-1, -1), the grid is reset, edit mode ends, and
	/// the UI is restored by the same rules as Remove.
	/// </summary>
	private void OkBtnPressed ()
    {
		bool canPlaceObject = false;
		if (SC.houseManager.editMaterial)
        {
			canPlaceObject = SetFloorCellMaterial ();
		}
        else
        {
			canPlaceObject = SetHouseElement ();
		}

		if (canPlaceObject)
        {
			GlobalVariables.house.FocusCurrentCellOnGrid (-1, -1);
			SC.menuManager.ShowEditElementRotateBtn (false);

			SC.houseManager.UpdateRotationPosition ();
			SC.houseManager.ShowGrid (false);

			GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor].ResetGrid ();
			SC.houseManager.EditElement (false);
			SC.menuManager.ShowEditElementBtns (false);

			print ("SC.questManager.settingElementFromQuest " + SC.questManager.settingElementFromQuest);
			print ("SC.humanManager.editElement  " + SC.humanManager.editElement);
			if (SC.questManager.settingElementFromQuest)
            {
				SC.humanManager.editElement = false;
				SC.menuManager.ShowAllButtonsInIngameMenu (true);
				SC.cameraManager.LookFromTop (false);
			}
            else
            {
				if (!SC.humanManager.editElement)
                {
					SC.menuManager.ShowPreviousScroll();
				}
                else
                {
					SC.humanManager.editElement = false;
					SC.menuManager.ShowAllButtonsInIngameMenu (true);
					SC.cameraManager.LookFromTop (false);
				}
			}
			
			// ne zbivaj order ukoliko se setuje rack i ukoliko se proverava kasnije tutorial
			if (SC.tutorialManager.ReturnCurrentState () == TutorialState.SetRack &&
				 GlobalVariables.house.currentSelectedElement != null && GlobalVariables.house.currentSelectedElement.rackForDresses)
            {
				SC.menuManager.OpenElementCategoryScroll (false);
				SC.menuManager.OpenElementScroll (false);
				SC.cameraManager.LookFromTop (false);
			}
			// The selection is cleared only on success; the quest flag below is cleared in every
			// case.
			GlobalVariables.house.currentSelectedElement = null;
		}
		SC.questManager.settingElementFromQuest = false;
	}

	/// <summary>
	/// Always succeeds and only clears the cell selection. The material was already written to the
	/// cell when it was placed or dragged.
	/// </summary>
	private bool SetFloorCellMaterial ()
    {
		bool canPlaceObject = true;
		HouseMaterial houseMaterial = SC.scrollManger.GetCurrentSelectedHouseMaterial ();

		GlobalVariables.house.currentSelectedFloorCell = null;
		return canPlaceObject;
	}

	//OK BUTTON PRESSED - TAKE CURRENT SELECTED ELEMENT AND REDUCE MONEY BY ITS PRICE
	//ICON AND FLOOR ICON ARE DISABLED
	private bool SetHouseElement ()
    {
		// When the spot is invalid, the element is rolled back to its saved valid pose, or removed
		// when that saved position is Vector3.zero. The method still returns true after a
		// rollback, so edit mode closes. When the spot is valid, the pose is saved and the element
		// is charged if needed.
		ElementObject eo = GlobalVariables.house.currentSelectedElement;
		bool canPlaceObject = true;

        if (!eo.correctPostionOrRotation)
        {
			// A zero saved position is treated as "never placed validly", so the element is
			// deleted instead of restored.
			if (eo.GetCorrectPosition () == Vector3.zero)
            {
				RemoveHouseElement ();
			}
            else
            {
				// Sticky elements are moved back onto their saved wall cells: the current cells
				// are unlinked and shown, and the saved cells are copied, linked and hidden.
				if (eo.stickyElement && eo.onCorrectStickyWallCells != null)
                {
					eo.ShowHideWallCells (true);
					foreach (WallCell wc in eo.onStickyWallCells)
                    {
						wc.refToWallElement = null;
					}
					eo.onStickyWallCells = new List<WallCell>(eo.onCorrectStickyWallCells);
					foreach (WallCell wc in eo.onStickyWallCells)
                    {
						wc.refToWallElement = eo;
					}
					eo.ShowHideWallCells (false);
				}

				eo.SetCurrentPosition (eo.GetCorrectPosition ());

				eo.SetCurrentRotation (eo.GetCorrectRotation ());
				eo.SetCorrectRotation (eo.GetCorrectRotation ());
				SC.materialManager.GlowElementToRed (false, eo);
				SC.cameraManager.SetPositionToFocus (eo.GetCorrectPosition ());
				if (!eo.isHouseElement)
                {
					eo.ShowHideWallCells (false);
				}
			}
		}
        else
        {
			//STICKY
			if (eo.stickyElement && eo.onCorrectStickyWallCells != null)
            {
				// The current wall cells become the saved ones, but only when a saved list already
				// exists.
				eo.onCorrectStickyWallCells = new List<WallCell>(eo.onStickyWallCells);
			}
			// The local y angle is rounded to whole degrees, so 89.99 is stored as 90.
			eo.SetCorrectRotation (Mathf.RoundToInt (eo.refToModel.transform.localEulerAngles.y));
			eo.SetCorrectPosition (eo.refToModel.transform.position);
			
			// Charged when the element is not yet purchased or not finished. ReduceMoney returning
			// false means it could not be paid.
			if (!eo.purchased || !eo.finishCreation)
            {
				if (MoneyManager.Instance.ReduceMoney (eo.price, "", ""))
                {
					eo.onFloor = GlobalVariables.house.currentFloor;
					eo.createdAt = DateTime.Now;
					// With a ProgBar child, the progress bar manager takes over; otherwise the
					// element is finished at once. Cash registers, dressing rooms and mirrors then
					// start their queue manager, and the element is registered with the customers
					// manager.
					if (eo.refToModel.transform.Find ("ProgBar") != null)
                    {
						eo.refToModel.transform.Find("ProgBar").GetComponent<ElementProgressBarManager>().SetCurrentElement(eo, false);
					}
                    else
                    {
						eo.finishCreation = true;
						if (eo.cashRegister || eo.dressingRoom || eo.mirror)
                        {
							eo.refToQueueManager.Initialize ();
						}
						SC.customersManger.SetElementToListsForCustomers (eo);
					}
					// Run right after createdAt is set, so the remaining time is about the full
					// build time.
					UpdateCreation(eo);
					eo.purchased = true;
					ExperienceManager.Instance.AddExperience (eo.exp, eo.category, eo.XML_ID.ToString());
					SC.particleManager.LerpParticle (eo.refToModel.transform, SC.cameraManager.endHolderForExp, "Exp", eo.exp);

					SC.questManager.FinishBuySubQuest (eo.category, eo.XML_ID);
					SC.scrollManger.RefreshQuestScroll ();
					SC.scrollManger.RefreshSubQuestsPanel (SC.scrollManger.currentSelectedQuest);
				}
                else
                {
					// A failed payment returns false, which keeps edit mode open, and the
					// transfer-money menu is shown.
					canPlaceObject = false;
					SC.menuManager.ShowMenuOnTop (SC.menuManager.transferMoneyMenu);
				}
			}
		}

        if (canPlaceObject)
        {
			// The floor sprite is hidden only when placement succeeds.
			eo.refToFloorSprite.SetActive (false);
		}
		return canPlaceObject;
	}

	/// <summary>
	/// Compares the milliseconds since createdAt with numOfSecForCreation × 1000. When the build
	/// time has passed, the progress bar is destroyed at once. Otherwise a coroutine waits out the
	/// rest: for example, 30 s needed and 12 s elapsed give |12000 − 30000| / 1000 = 18 s.
	/// </summary>
	public void UpdateCreation(ElementObject currentElement)
    {
		TimeSpan span = DateTime.Now - currentElement.createdAt;
		int elapsedTime = (int)span.TotalMilliseconds;
		int neededTime = currentElement.numOfSecForCreation * 1000;

		if (elapsedTime > neededTime)
        {
			if (currentElement.refToModel.transform.Find ("ProgBar") != null)
            {
				currentElement.refToModel.transform.Find ("ProgBar").GetComponent<ElementProgressBarManager> ().Destroy ();
			}
		}
        else {
			StartCoroutine(ShowMessageOnAlert(Math.Abs( (elapsedTime - neededTime) / 1000f), currentElement));
		}
	}

	/// <summary>
	/// After the wait, the progress bar is destroyed only if the ProgBar child and its manager are
	/// still there, so a bar removed earlier is skipped.
	/// </summary>
	IEnumerator ShowMessageOnAlert (float sec, ElementObject currentElement)
    {
		yield return new WaitForSeconds (sec);
		print ("COMMENT " + currentElement.refToModel.name);
		if (currentElement.refToModel.transform.Find ("ProgBar") != null)
        {
			if (currentElement.refToModel.transform.Find ("ProgBar").GetComponent<ElementProgressBarManager> () != null)
            {
				currentElement.refToModel.transform.Find ("ProgBar").GetComponent<ElementProgressBarManager> ().Destroy ();
			}
		}
	}

	/// <summary>
	/// In material mode, the selected cell's texture turns by 90°. The current angle is read from
	/// the _Angle float of the renderer's second shared material, in radians, and converted to
	/// whole degrees. So 0 becomes 90, and 270 becomes 360, which wraps to 0. The renderer must
	/// have at least two shared materials. In element mode, rotation runs as a coroutine.
	/// </summary>
	public void RotateBtnPressed ()
    {
		if (SC.houseManager.editMaterial)
        {
			Transform cellTransform = GlobalVariables.house.currentSelectedFloorCell.refToModel.transform;
			int angleRotation = (int)(cellTransform.GetComponent<MeshRenderer> ().sharedMaterials [1].GetFloat (
				"_Angle") * Mathf.Rad2Deg);
			angleRotation += 90;
			if (angleRotation == 360)
            {
				angleRotation = 0;
			}
			
			GlobalVariables.house.currentSelectedFloorCell.SetCellRotation (angleRotation);
		}
        else 
        {
			StartCoroutine (RotateHouseElement ());
		}
	}
	
	/// <summary>
	/// Rotates the selected element. Sticky elements toggle between the rotations of their center
	/// wall cells and are checked at once, without waiting for the animation. Other elements turn
	/// 90° and wait for the turn to finish before the spot is checked, so the check sees the final
	/// rotation.
	/// </summary>
	private IEnumerator RotateHouseElement ()
    {
		bool isOnCorrectPos = false;
		ElementObject currentElement = GlobalVariables.house.currentSelectedElement;
		if (currentElement != null)
        {
			if (currentElement.stickyElement)
            {
				List<WallCell> wallCells = new List<WallCell>(currentElement.
                    FindWallCellsWhereIsWallElement(false, false, true, false));
				if (wallCells.Count > 1)
                {
					// With two or more center cells: if the first cell's correct rotation equals
					// the current one, the element switches to the second cell's rotation;
					// otherwise it goes back to the first.
					if (wallCells [0].GetCorrectRotation () == currentElement.GetCurrentRotation ())
                    {
						currentElement.SetCurrentRotation (wallCells [1].GetCurrentRotation ());
					}
                    else
                    {
						currentElement.SetCurrentRotation (wallCells [0].GetCurrentRotation ());
					}
					
					StartCoroutine(currentElement.RotateCorutine ());
				}

				isOnCorrectPos = currentElement.IsOnCorrectPosition ();
				SC.materialManager.GlowElementToRed (!isOnCorrectPos, currentElement);

				currentElement.ShowHideWallCells (true);
				if (!currentElement.isHouseElement)
                {
					// Wall elements are relinked to a single cell: the last center cell whose
					// direction matches the element's new direction. All previously linked cells
					// are released.
					WallCell wcToSet = null;
					foreach (WallCell wc in currentElement.onStickyWallCells)
                    {
						wc.refToWallElement = null;
					}
					foreach (WallCell wc in wallCells)
                    {
						if (currentElement.direction == wc.direction)
                        {
							wcToSet = wc;
						}
					}
					
					currentElement.onStickyWallCells.Clear ();
					currentElement.onStickyWallCells.Add (wcToSet);
					foreach (WallCell wc in currentElement.onStickyWallCells)
                    {
						wc.refToWallElement = currentElement;
					}
					// Only a valid rotation and its wall cells become the stored valid state.
					if (isOnCorrectPos)
                    {
						currentElement.SetCorrectRotation (currentElement.GetCurrentRotation ());
						if (!currentElement.isHouseElement)
                        {
							currentElement.onCorrectStickyWallCells = new List<WallCell> (currentElement.onStickyWallCells);
						}
					}
					currentElement.ShowHideWallCells (false);
				}
			}
            else
            {
				// The rotation is not wrapped here, so 270 becomes 360.
				int currentRot = currentElement.GetCurrentRotation ();
				currentRot += 90;
				currentElement.SetCurrentRotation (currentRot);
				StartCoroutine(currentElement.RotateCorutine ());
				// lerpRotation stays true while RotateCorutine animates, and this loop yields once
				// per frame until it clears.
				while (currentElement.lerpRotation)
				{
					yield return new WaitForEndOfFrame ();
				}
				isOnCorrectPos = GlobalVariables.house.currentSelectedElement.IsOnCorrectPosition ();
				SC.materialManager.GlowElementToRed (!isOnCorrectPos, GlobalVariables.house.currentSelectedElement);
				editElementPosition = GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel ();
				SC.cameraManager.SetPositionToFocus (editElementPosition);
			}
		}
		// Runs after both branches, once rotation is done, including the wait for the animation.
		if (currentElement != null)
        {
			currentElement.DisablePositionForHumans ();
		}
	}
	
	/// <summary>
	/// Tap-to-move: acts on a mouse release only when the GUI did not take the click, the release
	/// did not just select an element, and the camera is neither zooming nor rotating. Sticky
	/// elements look for the floor-cell layer and other elements for the floor layer. In both cases
	/// the hit point is snapped to the nearest cell position, and the drag anchor is reset.
	/// </summary>
	public void MoveToFloorCell ()
    {
		if (Input.GetMouseButtonUp (0) && !GlobalVariables.clickedOnGUI && !findingHouseElement && !moveing && 
			!SC.cameraManager.zooming && !SC.cameraManager.rotateing)
        {
			ElementObject finalElement = GlobalVariables.house.currentSelectedElement;
			if (SC.houseManager.editElement && finalElement != null)
            {
				if (finalElement.stickyElement)
                {
					if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerFloorCell))
                    {
						Vector3 newPos = SC.houseManager.FindNearestPositionOnFloorCell(hit.point,
                            finalElement.stickyElement);
						lastMousePosition = Input.mousePosition;
						// Sticky elements focus the camera on the snapped point before moving;
						// floor elements focus on their model center after moving.
						SC.cameraManager.SetPositionToFocus(newPos); 
						MoveElement(newPos);
					}
				}
                else if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition),
                    out hit, Mathf.Infinity, GlobalVariables.layerFloor))
                {
					Vector3 newPos = SC.houseManager.FindNearestPositionOnFloorCell (hit.point, finalElement.stickyElement);
					lastMousePosition = Input.mousePosition;
					MoveElement (newPos);
					SC.cameraManager.SetPositionToFocus (GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel ());
				}
			}
		}
	}

	/// <summary>
	/// Selects an element by tapping. While the selected element is not yet purchased, no other
	/// element can be selected. A release counts as a tap only when the mouse moved less than 20
	/// pixels since the press: 15 pixels selects, 25 is treated as a drag.
	/// </summary>
	public void FindElementOnFloor ()
    {
		if (GlobalVariables.house.currentSelectedElement != null)
        {
			if (!GlobalVariables.house.currentSelectedElement.purchased)
            {
				return;
			}
		}
		if (Input.GetMouseButtonDown (0))
        {
			lastMousePosition = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp (0) && Vector3.Distance (lastMousePosition, Input.mousePosition) < 20)
        {
			if (SC.houseManager.editMaterial == false)
            {
				// A hit on the box layer blocks selection. So does a currently selected element
				// left on an invalid spot, which must be fixed or removed first.
				if (!Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerBox))
                {
					if (GlobalVariables.house.currentSelectedElement != null)
                    {
						if (!GlobalVariables.house.currentSelectedElement.correctPostionOrRotation)
                        {
							return;
						}
					}
					// Layers are tried in order: elements, wall elements, holders. The first layer
					// hit ends the search, even when the element found there cannot be selected.
					List<int> layers = new List<int> ();
					layers.Add (GlobalVariables.layerElement);
					layers.Add (GlobalVariables.layerWallElement);
					layers.Add (GlobalVariables.layerHolder);
					foreach (int lay in layers)
                    {
						if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, lay))
                        {
							// A new ElementObject receives SetValues from the registered element
							// that ReturnClickedElementObj finds, and that new object is what gets
							// selected. Elements still under construction and those in the
							// "StaticElements" category are ignored.
							ElementObject finalElement = new ElementObject();
							finalElement.SetValues(ReturnClickedElementObj (hit.transform));
							if (finalElement.finishCreation && finalElement.category != "StaticElements")
                            {
								FindElementObject(finalElement);
							}
							break;
						}
					}
				}
			}
			// The anchor is reset after every tap, whether or not anything was selected.
			lastMousePosition = Input.mousePosition;
		}
	}

	/// <summary>
	/// Places or moves floor material at the cell in the middle of the screen. Screen.width / 2 is
	/// integer division, so a width of 1081 gives 540. If the centre ray hits no floor cell, the
	/// room's nearest floor cell is used. An already selected cell moves its material there;
	/// otherwise the material chosen in the scroll is applied.
	/// </summary>
	public void FindFloorCell (bool findImidiate)
    {
		if (Input.GetMouseButtonUp (0) || findImidiate)
        {
			Floor currentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];
			Vector3 screenCenter = new Vector3 (Screen.width / 2, Screen.height / 2, 0f);
			if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (screenCenter), out hit, Mathf.Infinity, GlobalVariables.layerFloorCell))
            {
				FloorCell tmpCell = GlobalVariables.house.mainRoom.ReturnFloorCell (hit.transform.gameObject);
				if (GlobalVariables.house.currentSelectedFloorCell != null)
                {
					MoveMaterialFromFloorCell (GlobalVariables.house.currentSelectedFloorCell, tmpCell);
				}
                else
                {
					SetMatToFloorCellAndFocus (tmpCell, SC.scrollManger.GetCurrentSelectedHouseMaterial().XML_ID);
				}
			}
            else
            {
				FloorCell tmpCell = GlobalVariables.house.mainRoom.ReturnNearestFloorCell ();
				if (GlobalVariables.house.currentSelectedFloorCell != null)
                {
					MoveMaterialFromFloorCell (GlobalVariables.house.currentSelectedFloorCell, tmpCell);
				}
                else
                {
					SetMatToFloorCellAndFocus (tmpCell, SC.scrollManger.GetCurrentSelectedHouseMaterial().XML_ID);
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing for a null cell. Otherwise it applies the material, makes the cell the
	/// selection, highlights it on the grid, and moves the edit buttons and camera to it. It also
	/// shows the edit buttons and closes the element scroll.
	/// </summary>
	private void SetMatToFloorCellAndFocus (FloorCell tmpCell, int idOfMat)
    {
		if (tmpCell != null)
        {
			GlobalVariables.house.mainRoom.SetMaterialOnFloorCell (tmpCell.id, idOfMat);
			GlobalVariables.house.currentSelectedFloorCell = tmpCell;
			GlobalVariables.house.FocusCurrentSelectedElementOnGrid (tmpCell.refToModel);
			editElementPosition = tmpCell.refToModel.transform.position;
			SC.cameraManager.SetPositionToFocus (editElementPosition);
			SC.menuManager.ShowEditElementBtns (true);
			SC.materialManager.ClickedOnElement (tmpCell.refToModel);
			SC.menuManager.OpenElementScroll (false);
		}
	}

	/// <summary>
	/// Both cells must be non-null, because their model names are read first. The source is set to
	/// its prevMatID. The destination then gets from.prevMatID as it stands after that call,
	/// becomes the new selection, and takes over the source's rotation. The source returns to its
	/// previous rotation.
	/// </summary>
	public void MoveMaterialFromFloorCell (FloorCell from, FloorCell to)
    {
		print ("FROM " +from.refToModel.name);
		print (" TO " + to.refToModel.name);
		{
			GlobalVariables.house.mainRoom.SetMaterialOnFloorCell (from.id, from.prevMatID);
			SetMatToFloorCellAndFocus (to, from.prevMatID);
			to.SetCellRotation (from.currentRotation);
			from.ReturnPrevCellRotation ();
		}
	}
	
	/// <summary>
	/// Selects a room by tapping, with a 5-pixel limit between press and release. A floor-cell hit
	/// matches the room that lists that cell, by instance id. A wall hit matches any room whose
	/// innerMaterial is among the wall's shared materials, and it runs after the floor check, so it
	/// can override it. Before each switch, the previous room's material is restored.
	/// </summary>
	public void FindRoom ()
    {
		if (Input.GetMouseButtonDown (0))
        {
			lastMousePosition = Input.mousePosition;
		}

		if (Input.GetMouseButtonUp (0) && Vector3.Distance (lastMousePosition, Input.mousePosition) < 5)
        {
			Floor currentFloor = GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor];
			
			if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition),
                    out hit, Mathf.Infinity, GlobalVariables.layerFloorCell))
            {
				foreach (Room r in currentFloor.listOfRooms)
                {
					foreach (FloorCell fc in r.listOfFloorCellsForRoom)
                    {
						if (fc.refToModel.GetInstanceID () == hit.transform.gameObject.GetInstanceID ()) 
                        {
							if (GlobalVariables.house.currentSelectedRoom != null)
                            {
								SC.materialManager.ReturnPreviousMat ();
							}
							GlobalVariables.house.currentSelectedRoom = r;
						}
					}
				}
			}
			if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition),
                    out hit, Mathf.Infinity, GlobalVariables.layerWall))
            {
				foreach (Room r in currentFloor.listOfRooms)
                {
					if (hit.transform.GetComponent<MeshRenderer> () != null)
                    {
						foreach (Material mat in hit.transform.GetComponent<MeshRenderer> ().sharedMaterials)
                        {
							if (mat == r.innerMaterial) 
                            {
								if (GlobalVariables.house.currentSelectedRoom != null)
                                {
									SC.materialManager.ReturnPreviousMat ();
								}
								GlobalVariables.house.currentSelectedRoom = r;
							}
						}
					}
				}
			}
			
			// currentSelectedRoom is not cleared beforehand. A tap that hits nothing therefore
			// repeats the material change and popup 10 for a room still selected from earlier.
			if (GlobalVariables.house.currentSelectedRoom != null)
            {
				SC.materialManager.ChangeRoomMaterial ();
				SC.popUpManager.ShowMatPopWithQuestion (10, "", true, true, "");
			}

			lastMousePosition = Input.mousePosition;
		}
	}

	/// <summary>
	/// Walks up the parent chain to the first transform with an ElementObjectInspector. It then
	/// returns the instance registered on the current floor under that element's id: from the
	/// wall-element dictionary for wall elements, otherwise from the element dictionary. The hit
	/// transform or one of its ancestors must carry the component.
	/// </summary>
	public ElementObject ReturnClickedElementObj (Transform clickedOn)
    {
		if (clickedOn != null && clickedOn.GetComponent<ElementObjectInspector> () != null)
        {
			ElementObject element = clickedOn.GetComponent<ElementObjectInspector> ().element;
			int id = element.id;
			if (!element.isHouseElement)
            {
				return GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].dicOfWallElements [id];
			}
            else
            {
				return GlobalVariables.house.listOfFloors [GlobalVariables.house.currentFloor].dicOfElements [id];
			}
		}

        return ReturnClickedElementObj (clickedOn.parent);
	}
	
	/// <summary>
	/// Makes the element the selection. Its floor sprite is shown and the previous selection's
	/// sprite hidden, grid, buttons and camera are focused on it, and the edit UI opens with the
	/// in-game menu hidden. Setting findingHouseElement stops the same release from also moving the
	/// element.
	/// </summary>
	public void FindElementObject (ElementObject tmpElement)
    {
		print ("FindElementObject");
        findingHouseElement = true;
		tmpElement.refToFloorSprite.SetActive (true);
		SC.materialManager.ClickedOnElement (tmpElement.refToModel);
		if (GlobalVariables.house.currentSelectedElement != null && GlobalVariables.house.currentSelectedElement.refToFloorSprite != null)
        {
			GlobalVariables.house.currentSelectedElement.refToFloorSprite.SetActive (false);
		}
		
		GlobalVariables.house.currentSelectedElement = tmpElement; 
		GlobalVariables.house.FocusCurrentSelectedElementOnGrid (GlobalVariables.house.currentSelectedElement.refToModel);

		SC.menuManager.ShowEditElementColorAllBtn (false);

		editElementPosition = GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel ();
		SC.cameraManager.SetPositionToFocus (GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel ());
		SC.cameraManager.moveCamera = true;
		
		SC.menuManager.ShowEditElementBtns (true);
		
		SC.houseManager.editElement = true;
		
		// For sticky elements, UpdateStickyElementRotation decides whether the rotate button
		// shows. Other elements show it, and sinks always hide it afterwards.
		if (tmpElement.stickyElement)
        {
			UpdateStickyElementRotation ();
		}
        else
        { 
			SC.menuManager.ShowEditElementRotateBtn (true);
		}
		if (tmpElement.isSink)
        {
			SC.menuManager.ShowEditElementRotateBtn (false);
		}
		
		DisableDeleteBtn (tmpElement, false);
		
		SC.scrollManger.DontShowButtons ();
		SC.scrollManger.SetCurrentSelectedCategory(tmpElement.category);
		SC.scrollManger.RefreshElementScroll ();
		SC.menuManager.OpenElementCategoryScroll (false);
		SC.menuManager.OpenElementScroll (false);
		SC.menuManager.ShowAllButtonsInIngameMenu (false);
		SC.houseManager.ShowGrid (true);
	}
	
	/// <summary>
	/// Shows the delete button only when more than one element of a counted kind exists, so the
	/// last cash register, rack, mirror or dressing room cannot be removed. For example, two racks
	/// give a count of 2 and the button shows; a single rack hides it. Passing adding as true
	/// counts one more, so one rack plus the one being added gives 2.
	/// </summary>
	public void DisableDeleteBtn (ElementObject tmpElement, bool adding)
    {
		bool show = false;
		int count = 0;
		// When an element has several of these flags, the last matching check sets the count.
		if (tmpElement.cashRegister)
        {
			count = SC.storageManager.listOfCashRegisters.Count;
			show = true;
		}
		if (tmpElement.rackForDresses)
        {
			count = SC.storageManager.listOfRacks.Count;
			show = true;
		}
		if (tmpElement.mirror)
        {
			count = SC.customersManger.listOfMirrors.Count;
			show = true;
		}
		if (tmpElement.dressingRoom)
        {
			count = SC.customersManger.listOfDressingRooms.Count;
			show = true;
		}
		// Non-window wall elements add every non-window wall element on the current floor to the
		// count. So a single door gives a count of 1 and hides the button.
		if (!tmpElement.isHouseElement && !tmpElement.isWindow)
        {
			foreach (ElementObject eo in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfWallElements)
            {
				if (!eo.isWindow)
                {
					show = true;
					count++;
				}
			}
		}
		if (adding)
        {
			count = count + 1;
		}
		if (show)
        {
			if (count > 1)
            {
				SC.menuManager.ShowEditElementDeleteBtn (true);
			}
            else
            {
				SC.menuManager.ShowEditElementDeleteBtn (false);
			}
		}
        else
        {
			// Elements of no counted kind can always be deleted.
			SC.menuManager.ShowEditElementDeleteBtn (true);
		}
		
	}	
}
