/*
 * Shows the gem-pack shop popup. On enable it writes pack sizes and default prices into labels,
 * maps each iOS package name to its price label, and then overwrites those prices with strings
 * from the CMS singleton. Buying a pack starts a store purchase and grants gems only from its
 * completion callback.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using InApp;

public class PopUpGemsMenu : MonoBehaviour
{
    public Text[] gemsAmount;
    public Text[] gemsCost;

    public Image[] gemsGoodDeal;

    private Dictionary<string, Text> dicOfTextField;

    public int addGemsSFX;

    public int removeAdsSFX;


    private void OnEnable()
    {
        // The dictionary is rebuilt on every enable, so Add below does not collide with keys from
        // an earlier enable; duplicate package names would still throw.
        dicOfTextField = new Dictionary<string, Text>();
        for (int i = GlobalVariables.gemsAmounts.Length - 1; i > -1; i--)
        {
            if (gemsAmount[i])
                gemsAmount[i].text = GlobalVariables.gemsAmounts[i].ToString();
            if (gemsCost[i])
                gemsCost[i].text = GlobalVariables.gemsCost[i];
         
        }

        // Names and labels are paired by index, so gemsCost needs at least as many entries as
        // packageNamesIOS.
        for (int indx = 0; indx < GlobalVariables.packageNamesIOS.Length; indx++)
        {
            dicOfTextField.Add(GlobalVariables.packageNamesIOS[indx], gemsCost[indx]);
        }
       
        SetPricesFromZenvirixCMS();
    }

    public void AddGems(int amount)
    {
        InAppStore.Purchase(GlobalVariables.packageNamesIOS[amount], paid =>
        {
            // Gems are added only when the callback reports paid as true; an unpaid result changes
            // nothing.
            if (paid)
                GemsManager.Instance.AddGems(GlobalVariables.gemsAmounts[amount], "Purchase", GlobalVariables.packageNamesIOS[amount]);
        });
    }

    public void SetPrice(string key, string price)
    {
        // This throws KeyNotFoundException for a key that is not a package name, so the six keys
        // used below must all appear in packageNamesIOS.
        dicOfTextField[key].text = price;
    }


    private void SetPricesFromZenvirixCMS()
    {
        SetPrice("small", ZenvirixCMS.Instance.smallPrice);
        SetPrice("medium", ZenvirixCMS.Instance.mediumPrice);
        SetPrice("large", ZenvirixCMS.Instance.largePrice);
        SetPrice("giga", ZenvirixCMS.Instance.gigaPrice);
        SetPrice("mega", ZenvirixCMS.Instance.megaPrice);
        SetPrice("tera", ZenvirixCMS.Instance.teraPrice);
    }

}
