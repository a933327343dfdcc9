/*
 * Fills a coin-pack shop popup with pack sizes and gem prices each time it is enabled, and trades
 * gems for coins when a pack is bought, refreshing both balance labels afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpCoinsScript : MonoBehaviour
{
  public Text[] coinsAmount;
  public Text[] coinsCost;
   public Text currentCoinsText;

 public Image[] coinsGoodDeal;
   public Text currentGemsText;
   public Menu diamondsMenu;
  public int getCoinsSFX;

  private void OnEnable()
    {
        // The Unity null check skips unassigned label slots, but each label array still needs at
        // least as many slots as moneyAmounts.
        for (int i = GlobalVariables.moneyAmounts.Length - 1; i > -1; i--)
        {
            if (coinsAmount[i])
                coinsAmount[i].text = GlobalVariables.moneyAmounts[i].ToString();
            if (coinsCost[i])
                coinsCost[i].text = GlobalVariables.moneyCost[i].ToString();
        }
        UpdateCoinsText();
    }

    /// <summary>
    /// The argument is a pack index, not a coin count; for example, 2 charges moneyCost[2] gems and
    /// grants moneyAmounts[2] coins.
    /// </summary>
    public void AddCoins(int amount)
    {
        if (GemsManager.Instance.ReduceGems(GlobalVariables.moneyCost[amount], "Purchase", "Coins_Pack" + amount.ToString()))
        {
            MoneyManager.Instance.AddMoney(GlobalVariables.moneyAmounts[amount], "Purchase", "Pack" + amount.ToString());
            UpdateCoinsText();
        }
        else
        {
            SC.menuManager.LoadVideo();
            // When the gem deduction is refused, the diamonds menu opens only if the watch-video
            // Button is enabled after LoadVideo runs.
            if (SC.menuManager.watchVideoAddGem.GetComponent<Button>().enabled)
            {
                SC.menuManager.ShowMenu(diamondsMenu);
            }
        }
    }

    private void UpdateCoinsText()
    {
        currentCoinsText.text = MoneyManager.Instance.Money.ToString();
        currentGemsText.text = GemsManager.Instance.Gems.ToString();

    }
}
