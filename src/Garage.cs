/*
 * Runs the tank garage: it shows CurrentTank's stats, switches the visible tank, toggles tier
 * tabs, and buys or equips tanks. The equipped tank's name lives in GameData.SelectedTank and is
 * resolved with GameObject.Find each frame, so the lookup works only when a scene object carries
 * that name. Check, started in every LateUpdate, compares CurrentTank with that object and uses
 * its IsBought flag to choose between the buy panel and the equip button. A purchase deducts
 * currency, records Tankname in BoughtTanks, saves, and then equips.
 */
using UnityEngine;
using System.Collections;

public class Garage : MonoBehaviour
{
    public Tank CurrentTank;
    public Tank SelectedTank;

    public GameObject ST;
    public string selectedTankT;

    public GameObject TierIBox, TierIIBox, TierIIIBox, InfoBox, BuyHub, EquipButton, MessageBox;

    [Header("UI")]
    public UILabel Country, Name, Tier, Armour, Speed, TurretSpeed, CannonShootPower, CannonReloadTime, GunShootPower, GunReloadTime, GunCapacity, CashPriceLabel, CoinPriceLabel, EquipButtonLabel;

    public UIButton TierIButton, TierIIButton, TierIIIButton, BattleButton;
	// Use this for initialization
	void Awake ()
    {
    }

    void Start()
    {
        // A null or empty name skips the lookup. Otherwise the named object must exist and carry a
        // Tank, and SwitchTank then makes it visible.
        if (GameData.SelectedTank != null && GameData.SelectedTank != string.Empty)
        {
            SelectedTank = GameObject.Find(GameData.SelectedTank).GetComponent<Tank>();
            SwitchTank(SelectedTank);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (GameData.SelectedTank != null && GameData.SelectedTank != string.Empty)
        {
            SelectedTank = GameObject.Find(GameData.SelectedTank).GetComponent<Tank>();
        }

        selectedTankT = GameData.SelectedTank;

        // The lookup runs again every frame, so the fields always follow the saved selection.
        ST = GameObject.Find(GameData.SelectedTank);
    }

    void LateUpdate()
    {
        // Check has no wait before its yield, so all its work happens inside this call each frame.
        StartCoroutine("Check");

        if (CurrentTank != null)
        {
            Name.text = CurrentTank.Tankname;
            Tier.text = CurrentTank.Tier.ToString();
            Armour.text = CurrentTank.Armour.ToString();
            Speed.text = CurrentTank.Speed.ToString();
            TurretSpeed.text = CurrentTank.TurretRotationSpeed.ToString();
            CannonShootPower.text = CurrentTank.CannonShootPower.ToString();
            CannonReloadTime.text = CurrentTank.CannonReloadTime.ToString();
            GunShootPower.text = CurrentTank.GunShootPower.ToString();
            GunReloadTime.text = CurrentTank.GunReloadTime.ToString();
            GunCapacity.text = CurrentTank.GunCapacity.ToString();
            Country.text = CurrentTank.Country;
            CashPriceLabel.text = CurrentTank.PriceInCash.ToString();
            CoinPriceLabel.text = CurrentTank.GetComponent<Tank>().PriceInCoins.ToString();
        }
    }

    public void SwitchTank(Tank NextTank)
    {
        // The first switch only activates the new tank; later switches hide the old one first.
        // Passing the current tank hides it and then shows it again.
        if (CurrentTank == null)
        {
            NextTank.TankObject.SetActive(true);
        }

        if (CurrentTank != null)
        {
            CurrentTank.TankObject.SetActive(false);
            NextTank.TankObject.SetActive(true);
        }

        CurrentTank = NextTank;
    }

    #region Buttons

    public void SetTierI()
    {
        TierIBox.SetActive(true);
        TierIIBox.SetActive(false);
        TierIIIBox.SetActive(false);

        // Each tier tab shows its own box and disables its own button, so the open tab can't be
        // pressed again.
        TierIButton.isEnabled = false;
        TierIIButton.isEnabled = true;
        TierIIIButton.isEnabled = true;
    }

    public void SetTierII()
    {

        TierIBox.SetActive(false);
        TierIIIBox.SetActive(false);
        TierIIBox.SetActive(true);

        TierIButton.isEnabled = true;
        TierIIButton.isEnabled = false;
        TierIIIButton.isEnabled = true;
    }

    public void SetTierIII()
    {
        TierIBox.SetActive(false);
        TierIIBox.SetActive(false);
        TierIIIBox.SetActive(true);

        TierIButton.isEnabled = true;
        TierIIButton.isEnabled = true;
        TierIIIButton.isEnabled = false;
    }

    public void SetInfoBox()
    {
        InfoBox.gameObject.SetActive(true);
    }

    public void CloseInfoBox()
    {
        InfoBox.gameObject.SetActive(false);
    }

    public void OnBuyWithCoins()
    {
        // The price is checked and then deducted from GameData; 1200 coins buying a 1000-coin tank
        // leaves 200. The save happens before IsBought is set and the tank is equipped.
        if (GameData.Coins >= CurrentTank.GetComponent<Tank>().PriceInCoins)
        {
            GameData.Coins -= CurrentTank.GetComponent<Tank>().PriceInCoins;
            GameData.BoughtTanks.Add(CurrentTank.Tankname);
            Saver.save();

            CurrentTank.GetComponent<Tank>().IsBought = true;
            OnEquipButton();
        }
        else
        {
            ShowMessage();
        }
    }

    public void OnBuyWithCash()
    {
        // This is the same flow as the coin purchase, but it uses PriceInCash and GameData.Cash.
        if (GameData.Cash >= CurrentTank.GetComponent<Tank>().PriceInCash)
        {
            GameData.Cash -= CurrentTank.GetComponent<Tank>().PriceInCash;
            GameData.BoughtTanks.Add(CurrentTank.Tankname);
            Saver.save();

            CurrentTank.GetComponent<Tank>().IsBought = true;
            OnEquipButton();
        }
        else
        {
            ShowMessage();
        }
    }

    public void OnEquipButton()
    {
        // Only bought tanks are equipped: their name is stored and saved. Check updates the label
        // on the next LateUpdate.
        if (CurrentTank.GetComponent<Tank>().IsBought)
        {
            GameData.SelectedTank = CurrentTank.Tankname;
            Saver.save();
        }
    }

    public void ShowMessage()
    {
        MessageBox.SetActive(true);
    }

    public void CloseMessage()
    {
        MessageBox.SetActive(false);
    }

    #endregion

    IEnumerator Check()
    {
        // There are three cases: a selected, bought tank shows "Equiped"; any other bought tank
        // shows "Equip"; any other unbought tank shows the buy panel. A selected tank that isn't
        // bought matches none of them, and the panels keep their earlier state.
        if (CurrentTank != null && GameData.SelectedTank != string.Empty && GameData.SelectedTank != null)
        {
            if (CurrentTank == GameObject.Find(GameData.SelectedTank).GetComponent<Tank>()
                && CurrentTank.IsBought)
            {
                BuyHub.SetActive(false);
                EquipButton.SetActive(true);
                EquipButtonLabel.text = "Equiped";
            }

            if (CurrentTank != GameObject.Find(GameData.SelectedTank).GetComponent<Tank>()
                && CurrentTank.IsBought)
            {
                BuyHub.SetActive(false);
                EquipButton.SetActive(true);
                EquipButtonLabel.text = "Equip";
            }

            if (CurrentTank != GameObject.Find(GameData.SelectedTank).GetComponent<Tank>()
                && !CurrentTank.IsBought)
            {
                BuyHub.SetActive(true);
                EquipButton.SetActive(false);
            }
        }

        yield return null;
    }

    #region Setters

    /// <summary>
    /// Hides the battle button; SetBattleButtonOn shows it again.
    /// </summary>
    public void SetBattleButtonOFF()
    {
        BattleButton.gameObject.SetActive(false);
    }

    public void SetBattleButtonOn()
    {
        BattleButton.gameObject.SetActive(true);
    }

    #endregion
}
