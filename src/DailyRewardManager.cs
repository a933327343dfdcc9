/*
 * Shows a seven-day login reward track and pays out each day's coins and gems. A coroutine waits
 * for the camera intro and the tutorial, then Initialize builds one button per day and loads the
 * last collected day and time from PlayerPrefs. FinishedDailyReward compares that time with now to
 * open the menu at once, schedule it for later, or restart the streak. CollectReward advances and
 * saves the day, and SetStartValues redraws every button, pays the new day and starts the
 * progress-bar coroutine, which closes the menu after a collect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class DailyRewardManager : MonoBehaviour {

	private int durationOfDayInSec = 86400; // 1 Day
	public GameObject dayBtnRef;

	private DateTime previousDate;
	
	private int currentDay;

	public Image procent;

	public GameObject collectRewardBtn;

	/// <summary>
	/// Reward per day number; day 7 has no coins and only days 3, 5 and 7 have gems.
	/// </summary>
	private Dictionary<int, int> coins = new Dictionary<int, int>{{1, 100},{2, 200},{3, 300},{4, 500},{5, 600},{6, 900}};
	private Dictionary<int, int> gems = new Dictionary<int, int>{{3, 1},{5, 1},{7, 3}};
	
	// Use this for initialization
	void Start () {
		StartCoroutine(WaitToShowDailyReward());
	}

	IEnumerator WaitToShowDailyReward(){
		while(!SC.cameraManager.finishStartLerpingPos ||  SC.tutorialManager.ReturnCurrentState() != TutorialState.Finished)
			yield return new WaitForEndOfFrame();

		Initialize();
		FinishedDailyReward();
	}
	
	void Initialize()
	{
		dayBtnRef.SetActive(false);
		// Clones are named "Day_1".."Day_7"; SetStartValues parses the number back out of that
		// name, and the hidden template is skipped there by the activeSelf check.
		for(int i = 1; i <= 7; i++)
		{
			GameObject newDay = Instantiate(dayBtnRef);
			GameObject newCoinBtn = newDay.transform.Find("Coins").gameObject;
			GameObject newGemsBtn = newDay.transform.Find("Gems").gameObject;

			if(coins.ContainsKey(i))
				newCoinBtn.transform.Find("Text").GetComponent<Text>().text = coins[i].ToString();
			else
				newCoinBtn.SetActive(false);
			
			newCoinBtn.GetComponent<Animator>().SetBool("Show", true);
			
			if(gems.ContainsKey(i))
				newGemsBtn.transform.Find("Text").GetComponent<Text>().text = gems[i].ToString();
			else
				newGemsBtn.SetActive(false);
			
			newGemsBtn.GetComponent<Animator>().SetBool("Show", true);
			
			
			newDay.transform.SetParent(dayBtnRef.transform.parent);
			newDay.SetActive(true);
			newDay.transform.localScale = Vector3.one;
			newDay.name = "Day_" + i;
		}
		
		if(PlayerPrefs.HasKey("RewardedDay"))
		{
			currentDay = PlayerPrefs.GetInt("RewardedDay");
			// The date is stored with DateTime.ToString and read back with DateTime.Parse, both in
			// the invariant culture.
			previousDate = DateTime.Parse(PlayerPrefs.GetString("RewardedDate"), System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			// First run: with no saved date, the difference from now is under 2 seconds, so the
			// menu opens immediately.
			currentDay = 0;
			previousDate = DateTime.Now;
		}		
	}
	
	void  FinishedDailyReward()
	{
		Debug.Log("TOTAL SEC " +  (previousDate - DateTime.Now).TotalSeconds);
		
		if((DateTime.Now - previousDate).TotalSeconds < 2)
			SetStartValues(false);
		else{
			int sec = Mathf.RoundToInt((float)(DateTime.Now - previousDate).TotalSeconds);
			// Between one and two days since the last collect keeps the streak (a finished week
			// wraps to 0); an exact 86400 seconds or more than two days falls to the reset branch.
			if(sec > durationOfDayInSec && sec < durationOfDayInSec * 2){
				if(currentDay == 7)
					currentDay = 0;
				
				SetStartValues(false);
			}
			else if(sec < durationOfDayInSec){
				// Under a day waits out the rest; e.g. collected 10 hours ago gives 86400 - 36000
				// = 50400 seconds.
				StartCoroutine(IncrementDay(durationOfDayInSec - sec));
			}
			else
			{
				currentDay =0;
			    SetStartValues(false);
			}
		}
		
		
	}
	
	IEnumerator IncrementDay(int sec)
	{
		Debug.Log("START AFTET SEC " + sec);
		yield return new WaitForSeconds(sec);
		
		if(currentDay == 7)
			currentDay = 0;
		
		SetStartValues(false);
		
	}
	
	void SetStartValues(bool afterCollect)
	{
		if(!afterCollect)
		{
			SC.menuManager.dailyRewardMenu.gameObject.SetActive(true);
			SC.menuManager.dailyRewardMenu.IsOpen = true;
			collectRewardBtn.SetActive(true);
		}		
		foreach(Transform tmpTrans in dayBtnRef.transform.parent)
		{
			if(tmpTrans.gameObject.activeSelf)
			{
				int dayCounter = int.Parse(tmpTrans.name.Split('_')[1]);

				GameObject coins = tmpTrans.transform.Find("Coins").gameObject;
				GameObject gems = tmpTrans.transform.Find("Gems").gameObject;


				// Days up to currentDay show as collected; later days show their reward icons
				// again.
				if(dayCounter <= currentDay || (currentDay == 1 &&  dayCounter == 1)) //collected
				{
					coins.SetActive(false);
					gems.SetActive(false);
					tmpTrans.Find("Collected").gameObject.SetActive(true);
				}
				else
				{
					tmpTrans.Find("Collected").gameObject.SetActive(false);

					if (this.coins.ContainsKey(dayCounter)) {
						coins.GetComponent<Animator> ().SetBool ("Show", true);
						coins.SetActive (true);
					}
						
					if(this.gems.ContainsKey(dayCounter)){
						gems.SetActive(true);
						gems.GetComponent<Animator>().SetBool("Show", true);
					}
				}


				// Particles and payment happen only for the day just collected; in every other
				// case the particles are hidden.
				if((afterCollect && dayCounter == currentDay) || (currentDay == 1 &&  dayCounter == 1)){
					if(afterCollect){

						if(this.coins.ContainsKey(dayCounter))
						{
							tmpTrans.Find("Coin_particle").gameObject.SetActive(true);
							MoneyManager.Instance.AddMoney(this.coins[dayCounter], "DailyReward", dayCounter.ToString());
						}
						if(this.gems.ContainsKey(dayCounter))
						{
							tmpTrans.Find("Gem_particle").gameObject.SetActive(true);
							GemsManager.Instance.AddGems(this.gems[dayCounter],  "DailyReward", dayCounter.ToString());
						}
					}
					else{
						tmpTrans.Find("Coin_particle").gameObject.SetActive(false);
						tmpTrans.Find("Gem_particle").gameObject.SetActive(false);
					}						
				}
				else
				{
					tmpTrans.Find("Coin_particle").gameObject.SetActive(false);
					tmpTrans.Find("Gem_particle").gameObject.SetActive(false);
				}
			}				
		}
		
		StartCoroutine(LerpRewardProgress(afterCollect));
	}
	
	public void CollectReward()
	{
		currentDay ++;
		PlayerPrefs.SetInt("RewardedDay", currentDay);

		PlayerPrefs.SetString("RewardedDate",  DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
		
		collectRewardBtn.SetActive(false);
		
		// Stops the bar's pull started when the menu opened, so the one started on collect reaches
		// its target and closes the menu.
		StopAllCoroutines();
		SetStartValues(true);
	}
	
	IEnumerator LerpRewardProgress(bool closeMenu)
	{
		float endProcent = 0;
		Debug.Log("CURRENT DAY  " + currentDay);
		if(currentDay > 1)
		{
			// One sixth per collected day beyond the first, so day 4 fills to 0.5 and day 7 to 1.
			endProcent = (currentDay  - 1)   * 0.16666666666666666666666666666667f;
		}
		else{
			endProcent = 0;
			procent.fillAmount = 0;
		}
		
		if(endProcent == 0)
			yield return new WaitForSeconds(2);
		else
		{
			// Lerp moves a fraction of the remaining gap each frame, so the loop ends within 0.01
			// of the target rather than exactly on it.
			while(Math.Abs(procent.fillAmount - endProcent) > 0.01f)
			{
				procent.fillAmount = Mathf.Lerp(procent.fillAmount, endProcent, Time.deltaTime * 1f);					
				yield return null;
			}
		}
		
		if(closeMenu)
			SC.menuManager.dailyRewardMenu.IsOpen = false;
	}

	void Update () {
	
	}
}
