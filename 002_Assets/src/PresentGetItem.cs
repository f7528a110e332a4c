/*
 * Shows one receivable present as a row and handles a tap on it. Presents carrying an item
 * template are handed to the put menu without a receive request, while other presents are claimed
 * with a request and logged, and their rewards are added once the confirmation popup is closed.
 * Results go back to PresentGet through the callback given to Init.
 */
using System;
using UnityEngine;
using Talrora;
using Talrora.Net;

/// <summary>
/// プレゼントもらう画面のアイテム
/// </summary>
public class PresentGetItem : MonoBehaviour
{
	public enum SelectedType
	{
		None,
		Destroy,
		ResetList
	}
    public UISysFontLabel labelMessage;

    private present_info itemInfo;
	private Action<SelectedType> selectedCallback;
    public void Init(present_info info, Action<SelectedType> callback)
    {
        itemInfo = info;
		this.selectedCallback = callback;
        // The row text is the present's age followed by its title, both from PresentGet's static
        // helpers.
        labelMessage.Text = PresentGet.GetTimeMessage((uint)itemInfo.get_time) + " " + PresentGet.PresentTitle(itemInfo);

		// プレイヤー名だけfontが違うから・・・
		if( PresentGet.IsDisplayPlayerName(itemInfo) ){
			labelMessage.FontName = string.Empty;
		}
    }

    /// <summary>
    /// アイテムクリック
    /// </summary>
    private void OnClickItem()
    {
        SoundPlayer.PlaySE(SoundPlayer.SE.SE_CURSOR);

        string msg = PresentGet.PresentTitle(itemInfo) + "\n\n";

        // An item present goes to the put menu: on OK its info is stored, the main menu switches
        // to placing it, and the row asks PresentGet to destroy the screen.
        if (itemInfo.get_item_template_id != 0)
        {
            msg += string.Format(Localization.instance.Get("PRESENTGET_014"), Localization.instance.Get("ITEM_NAME_" + itemInfo.get_item_template_id.ToString("X8"))) + "\n";
            PopUpWindowFactory.CreateOk(msg, () =>
            {
                PutMenuController.SetPresentGetItemID(itemInfo);

                MainMenuController lcMainMenu = GameObject.Find("Menus").GetComponent<MainMenuController>();
                lcMainMenu.GoPutMenu(null);

		        if (this.selectedCallback != null)
		        {
		            this.selectedCallback(SelectedType.Destroy);
		        }
            }, PresentGet.IsDisplayPlayerName(itemInfo));

        }
        else
        {
            // Each positive reward adds one line to the popup text, built before the request so
            // the callback can show it.
            if (itemInfo.get_exp > 0)
            {
                msg += string.Format(Localization.instance.Get("QUEST_005"), itemInfo.get_exp) + "\n";
            }

            if (itemInfo.get_money > 0)
            {
                msg += string.Format(Localization.instance.Get("PRESENTGET_002"), Localization.instance.Get("PRESENTGET_004"), itemInfo.get_money) + "\n";
            }

            if (itemInfo.get_ticket > 0)
            {
                msg += string.Format(Localization.instance.Get("PRESENTGET_002"), Localization.instance.Get("PRESENTGET_003"), itemInfo.get_ticket) + "\n";
            }

            if (itemInfo.get_ticket_piece > 0)
            {
                msg += string.Format(Localization.instance.Get("PRESENTGET_002"), Localization.instance.Get("PRESENTGET_021"), itemInfo.get_ticket_piece) + "\n";
            }

            UICamera.allowInput = false;

 			var req = TalroraNetCommand.REQ_RECEIVE_PRESENT.ToRequest() as ReqReceivePresent;
			req.item_index = itemInfo.item_index;
			req.Connect(( IsError, res ) => {
				// Input returns before the error check, so a failed request leaves the row in
				// place and the screen usable.
				UICamera.allowInput = true;
	            if (IsError)
	            {
	                return;
	            }

	            //受け取り成功
	            PresentGet.AddPresentLog(itemInfo);
	            PopUpWindowFactory.CreateOk(msg, () =>
	            {
	                // Money, tickets, exp and ticket pieces are added only when the popup is
	                // closed; the present is then removed from the shared list and the list is
	                // redrawn.
	                GameDataManager.AddMoney((int)itemInfo.get_money);
	                GameDataManager.AddTicket((int)itemInfo.get_ticket);
	                GameDataManager.AddTownExp(itemInfo.get_exp);
	                GameDataManager.AddTicketPiece((int)itemInfo.get_ticket_piece);

	                PresentGet.RemoveItem(itemInfo);


			        if (this.selectedCallback != null)
			        {
			            this.selectedCallback(SelectedType.ResetList);
			        }
	            }, PresentGet.IsDisplayPlayerName(itemInfo));					
			});
        }
    }
}
