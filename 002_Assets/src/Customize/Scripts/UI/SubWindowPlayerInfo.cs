/*
 * Fills the money and total ticket labels once, in Start, from GameDataManager.PlayerInfo.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;

public class SubWindowPlayerInfo : MonoBehaviour {

    public UISysFontLabel labelMoney;
    public UISysFontLabel labelTicket;


    void Start()
    {
        labelMoney.Text = GameDataManager.PlayerInfo.money.ToString();
        labelTicket.Text = GameDataManager.PlayerInfo.total_ticket.ToString();
    }
}
