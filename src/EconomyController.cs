/*
 * Changes the soul and ectoplasm balances held in DataController's PlayerData. Purchases subtract
 * the price and grants add the amount, and each change is saved at once with a cloud upload
 * requested. realMoneyPurchaseSouls is a soul grant tagged "IAP".
 */
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;

public class EconomyController : CnCController
{
    public const string SOULS_CURRENCY_ID = "Soul";
    public const string ECTOPLASM_CURRENCY_ID = "Ectoplasm";

    public override void initialize()
    {
        base.initialize();
    }

    public void purchaseUsingSouls(int p_price, string p_itemType, string p_item)
    {
        PlayerData playerData = m_dataController.playerData;

        playerData.souls -= p_price;

        // The write is immediate; if save skips it, as during GAME_UPDATE, the change stays in
        // memory until the next autosave.
        m_dataController.save(true);
    }

    public void purchaseUsingEctoplasm(int p_price, string p_itemType, string p_item)
    {
        PlayerData playerData = m_dataController.playerData;
        playerData.ectoplasm -= p_price;

        m_dataController.save(true);
    }

    public void giveSoulCurrency(int p_amount, string p_reason)
    {
        PlayerData playerData = m_dataController.playerData;

        playerData.souls += p_amount;

        m_dataController.save(true);
    }

    public void giveEctoplasmCurrency(int p_amount, string p_reason)
    {
        PlayerData playerData = m_dataController.playerData;

        playerData.ectoplasm += p_amount;

        m_dataController.save(true);
    }

    public void realMoneyPurchaseSouls(int p_amount)
    {
        giveSoulCurrency(p_amount, "IAP");
    }
}
