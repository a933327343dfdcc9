/*
 * Shows a fill bar for one element's build time and then records the element as built.
 * SetCurrentElement activates the bar and keeps a copy of the element, and each frame Update sets
 * the fill from the seconds elapsed since createdAt. When that time runs out, or when Destroy() is
 * called, the bar marks itself finished and destroys its object. OnDestroy then advances the
 * tutorial's rack step for a dress rack, writes the finished, purchased copy back into the
 * matching global floor list and hands it to the customers manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ElementProgressBarManager : MonoBehaviour
{
    public ElementObject currentElement;
    private Image progressImage;
    private bool fromLoad;
    private bool finished;
	// Use this for initialization
    void Awake()
    {
        // The Image must be the first child of the first child; Update writes its fillAmount, so a
        // different hierarchy fails there.
        progressImage = transform.GetChild(0).GetChild(0).GetComponent<Image>();
    }
    public void SetCurrentElement(ElementObject el, bool fromLoad)
    {
        this.fromLoad = fromLoad;
        gameObject.SetActive(true);
        // The bar works on a copy, so the element passed in is not changed while it builds;
        // UpdateBeforeDelete writes the copy back into the floor list by id.
        currentElement = new ElementObject();
        currentElement.SetValues(el);
    }
	// Update is called once per frame
	void Update () 
    {
        // With no element set, the bar neither fills nor closes.
        if (currentElement != null)
        {
            TimeSpan currentTime = DateTime.Now - currentElement.createdAt;
            float numOfSeconds = (float)currentTime.TotalSeconds;
            int needToTime= currentElement.numOfSecForCreation;
			
            // A createdAt in the future also takes the destroy branch, so the bar only stays while
            // 0 <= seconds < needToTime.
            if (numOfSeconds < needToTime && numOfSeconds >= 0)
            {
                // For example, 5 of 20 seconds gives a fill of 0.25.
                float currentFillAmount = numOfSeconds / needToTime;
                progressImage.fillAmount = currentFillAmount;
            }
            else
            {
                // finished must be set before Destroy because OnDestroy checks it to decide
                // whether the element is written back.
                finished = true;
                Destroy(gameObject);
            }
        }
	}
    void OnDestroy()
    {
        // Only a bar closed by its build time finishes the element; a scene unload or a removed
        // element does not.
        if (!finished) return;
		if( SC.tutorialManager != null && !SC.tutorialManager.IsFinished() &&  
		   		SC.tutorialManager.ReturnCurrentState() ==  TutorialState.SetRack)
		{
			if(currentElement != null && 
			   		currentElement.rackForDresses)
			{
	    		SC.tutorialManager.FinishSetRack();
			}
               
		}
        UpdateBeforeDelete();
    }
    /// <summary>
    /// Closes the bar early but still counts as finished, so the element is written back as built
    /// just as on timeout.
    /// </summary>
    public void Destroy()
    {
        finished = true;
        Destroy(gameObject);
    }
    public void UpdateBeforeDelete()
    {
        if (currentElement != null)
        {
            if (currentElement.elementForCustomer)
            {
                // Customer elements take their rack manager from their model, which must carry a
                // RackManager component.
                currentElement.refToRackManager = currentElement.refToModel.GetComponent<RackManager>();
            }
            
            // The panel is hidden only for elements restored from a load once the tutorial is
            // over.
            if (currentElement.refToRackManager != null && SC.tutorialManager.IsFinished() && fromLoad)
            {
                currentElement.refToRackManager.ShowPanel(false);
            }
            if (currentElement.refToRackManager != null)
            {
                currentElement.refToRackManager.transform.Find("PanelHolder").Find("Panel").Find("Button").Find("Text").GetComponent<Text>().text = currentElement.refToRackManager.countOfClothes.ToString();
            }
            currentElement.finishCreation = true;
            currentElement.purchased = true;
            
            // The loop does not stop at a match, so with duplicate ids the last matching entry is
            // the one overwritten.
            int counter = 0;
            int index = -1;
            // House elements are stored in listOfElements and other elements in
            // listOfWallElements, both on floor onFloor.
            if (currentElement.isHouseElement)
            {
                foreach (ElementObject el in GlobalVariables.house.listOfFloors[currentElement.onFloor].listOfElements)
                {
                    if (currentElement.id == el.id)
                    {
                        index = counter;
                    }
                    counter++;
                }
                GlobalVariables.house.listOfFloors[currentElement.onFloor].listOfElements[index].SetValues(currentElement);

            }
            else
            {
                foreach (ElementObject el in GlobalVariables.house.listOfFloors[currentElement.onFloor].listOfWallElements)
                {
                    if (currentElement.id == el.id)
                    {
                        index = counter;
                    }
                    counter++;
                }
                GlobalVariables.house.listOfFloors[currentElement.onFloor].listOfWallElements[index].SetValues(currentElement);
            }

            // The customer lists are updated last, after the floor list already holds the finished
            // copy.
            SC.customersManger.SetElementToListsForCustomers (currentElement);

        }
    }
}
