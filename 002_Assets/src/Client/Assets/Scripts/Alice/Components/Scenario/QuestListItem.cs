/*
 * Shows one quest row and its reward-detail popup. Init, called from Quest.InitList, stores the
 * quest and its owning Quest, fills in the description, and shows either a progress bar or the
 * completed state with a reward icon. Tapping done chains one OK popup per reward and finally
 * calls Quest.Done, which rebuilds the whole list. The icon coroutines wait for the owner's
 * ItemThumbnailAtlas and check bDestroy, so a row removed while waiting does not touch its
 * sprites. OnClickExp opens the detail popup and picks a hint line from shop, gacha, login bonus
 * and quest templates.
 */
using UnityEngine;
using System;
using System.Collections;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;


public class QuestListItem : MonoBehaviour
{

    public quest_info QuestInfo { get; private set; }

    public string questItem;
    public GameObject questExpPrefab;

    public UISysFontLabel labelExpRate;
    public UISlider progressBar;
    public UISysFontLabel labelMessage;

    public UISysFontLabel questButtomLabel;
    public UISysFontLabel quest_Labels;

    public GameObject expGo;
    public GameObject iconGo;
    public UISprite rewardIconSprite;
    public UISprite expIconSprite;


    /// <summary>
    /// Set in Init. It supplies the thumbnail atlas and receives the Done call when the reward
    /// popups finish.
    /// </summary>
    private Quest questGo;

    /// <summary>
    /// Set by OnDestroy. The sprite coroutines check it after waiting, because a list rebuild can
    /// remove the row while the atlas is still loading.
    /// </summary>
    private bool bDestroy = false;

    /// <summary>
    /// Example: a progress of 130 is capped to 100, which shows the completed button. A progress of
    /// 40 calls SetBar(40), which sets the slider to 0.4.
    /// </summary>
    public void Init(quest_info questInfo, Quest _delegate)
    {
        QuestInfo = questInfo;

        questGo = _delegate;
        SetText();

        int percent = QuestInfo.GetProgress();
        if (percent > 100) percent = 100;
        if (percent == 100)
        {
            SetButton();
        }
        else
        {
            SetBar(percent);
        }

        // Routes expGo's button message to this row, so that the tap reaches this component.
        expGo.GetComponent<UIButtonMessage>().target = this.gameObject;
    }

    void OnDestroy()
    {
        bDestroy = true;
    }

    /// <summary>
    /// Input is turned off before the popups open. Quest.Done later turns it back on through
    /// InitList.
    /// </summary>
    void OnClickDone()
    {
        UICamera.allowInput = false;
        DoneQuest();
    }

    /// <summary>
    /// Hides the progress part and chooses one reward icon, in the order item, ticket, money, exp;
    /// the first match wins. Example: a template with money 100 and exp 50 shows the money icon. If
    /// no reward matches, the icon keeps the prefab's sprite.
    /// </summary>
    void SetButton()
    {
        expGo.SetActive(false);
        if (QuestInfo.TemplateData != null)
        {


            if (QuestInfo.TemplateData.get_item > 0 && QuestInfo.TemplateData.get_item_count > 0)
            {
                //アイテムを取得できる場合はアイテムのスプライトを表示する
                StartCoroutine(WaitBuildingSprite(QuestInfo.TemplateData.get_item, rewardIconSprite));
            }
            else if (QuestInfo.TemplateData.get_ticket > 0)
            {
                //チケットならアイコン
                rewardIconSprite.spriteName = "Quest_Icon004";
            }
            else if (QuestInfo.TemplateData.get_money > 0)
            {
                //花りんならアイコン
                rewardIconSprite.spriteName = "Quest_Icon001";

            }
            else if (QuestInfo.TemplateData.get_exp > 0)
            {
                //経験値はアイコン
                rewardIconSprite.spriteName = "Quest_Icon002";
            }
        }
    }

    /// <summary>
    /// サムネイルアトラスが読み込めるまで待つやーつ
    /// </summary>
    /// <param name="item_id"></param>
    /// <param name="icon"></param>
    /// <returns></returns>
    IEnumerator WaitBuildingSprite(int item_id, UISprite icon)
    {
        // When the atlas is already loaded, there is no wait. While waiting, the icon is hidden so
        // that it does not show its previous sprite.
        if (questGo.ItemThumbnailAtlas == null)
        {
            icon.enabled = false;
            while (questGo.ItemThumbnailAtlas == null)
                yield return null;
        }
        // The row may have been destroyed during the wait. Stopping here avoids setting up its
        // icon.
        if (bDestroy) yield break;

        // The scale is captured before MakePixelPerfect changes it, so FixScale can bring the icon
        // back to its laid-out size.
        Vector3 baseScale = icon.transform.localScale;

        icon.enabled = true;

        icon.atlas = questGo.ItemThumbnailAtlas;
        // The sprite name is the item id as 8 uppercase hex digits followed by "_th". For example,
        // id 255 gives "000000FF_th".
        icon.spriteName = item_id.ToString("X8") + "_th";
        icon.MakePixelPerfect();

        GameObjectUtil.FixThumbnailAtlasScale(icon.transform);
        GameObjectUtil.FixScale(baseScale, icon.transform);
    }

    /// <summary>
    /// サムネイルアトラスが読み込めるまで待ってスプライトを表示する
    /// </summary>
    /// <param name="name"></param>
    /// <param name="icon"></param>
    /// <returns></returns>
    IEnumerator WaitBuildingSprite2(string name, UISprite icon)
    {
        // Same wait as WaitBuildingSprite, but this version does not swap the atlas; it sets only
        // the sprite name on the icon's current atlas.
        if (questGo.ItemThumbnailAtlas == null)
        {
            icon.enabled = false;
            while (questGo.ItemThumbnailAtlas == null)
                yield return null;
        }
        if (bDestroy) yield break;

        Vector3 baseScale = icon.transform.localScale;

        icon.enabled = true;

        icon.spriteName = name;
        icon.MakePixelPerfect();

        GameObjectUtil.FixThumbnailAtlasScale(icon.transform);
        GameObjectUtil.FixScale(baseScale, icon.transform);
    }

    void SetBar(int percent)
    {
        iconGo.SetActive(false);

        // Here percent is between 0 and 99, since 100 goes to SetButton. For example, 25 gives
        // 0.25.
        progressBar.sliderValue = (percent / 100f);
        // The key is built from text_type padded to three digits; for example, text_type 7 gives
        // "QUEST_LEFT_TEXT_007". The string is then filled with QuestInfo.Left().
        labelExpRate.Text = String.Format(Localization.instance.Get("QUEST_LEFT_TEXT_" + QuestInfo.TemplateData.text_type.ToString("000")), QuestInfo.Left());

    }

    /// <summary>
    /// Builds the format arguments for the quest's clear type, then fills the QUESTTEXT_ template
    /// chosen by text_type. When TemplateData is null, the label is left untouched.
    /// </summary>
    void SetText()
    {
        if (QuestInfo.TemplateData == null) return;

        System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
        // The order of the entries added here decides which value fills {0}, {1} and so on in the
        // localized template. Clear types not listed add no arguments.
        switch ((ServerDefine)QuestInfo.TemplateData.clear_type)
        {
            case ServerDefine.TYPE_CLEAR_POSSESSION:
                texts.Add(Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.value_0.ToString("X8")));
                texts.Add(QuestInfo.TemplateData.value_1.ToString());
                break;
            case ServerDefine.TYPE_CLEAR_CAPAVITY_LVUP:
                texts.Add(Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.value_0.ToString("X8")));
                texts.Add(QuestInfo.TemplateData.value_1.ToString());

                tm_unlock_trigger_info tm_unlock = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_unlock_trigger_info>();
                if (tm_unlock != null)
                {
                    // The unlock entry id is value_0 + value_1 - 1. For example, value_0 1000 and
                    // value_1 3 give 1002. The third argument is added only when both the table
                    // and the entry exist.
                    tm_unlock_trigger_info_list tm_unlock_list = tm_unlock.GetFromID(QuestInfo.TemplateData.value_0 + (int)(QuestInfo.TemplateData.value_1 - 1));
                    if (tm_unlock_list != null)
                    {
                        texts.Add(tm_unlock_list.unlock_value.ToString());

                    }
                }
                break;
            case ServerDefine.TYPE_CLEAR_FACILITY_UPGRADE:
                texts.Add(Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.value_0.ToString("X8")));
                texts.Add(Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.value_1.ToString("X8")));
                break;
            case ServerDefine.TYPE_CLEAR_MISSION:
            case ServerDefine.TYPE_CLEAR_TOWN_LV:
            case ServerDefine.TYPE_CLEAR_GACHA_NUM:
            case ServerDefine.TYPE_CLEAR_LOGIN_NUM:
            case ServerDefine.TYPE_CLEAR_LOGIN_RENEW_NUM:
            case ServerDefine.TYPE_CLEAR_OPEN_ELEM_NUM:
            case ServerDefine.TYPE_CLEAR_CHAIN:
            case ServerDefine.TYPE_CLEAR_RELEASE_BATTLE_FRIEND_NUM:
            case ServerDefine.TYPE_CLEAR_BUILDING_LVUP:
            case ServerDefine.TYPE_CLEAR_PURCHASE_SHOP_ITEM:
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_INIT:
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_BRONZE:
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_SILVER:
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_GOLD:
                texts.Add(QuestInfo.TemplateData.value_0.ToString());
                break;
            case ServerDefine.TYPE_CLEAR_FRIEND_NUM:
                texts.Add(Localization.instance.Get("WORLD_NAME_" + QuestInfo.TemplateData.value_0.ToString("000")));
                break;
            case ServerDefine.TYPE_CLEAR_WORLD_RELEASE:
                texts.Add(Localization.instance.Get("CHARA_NAME_" + QuestInfo.TemplateData.value_0.ToString("X8")));
                texts.Add(QuestInfo.TemplateData.value_1.ToString());
                break;
            case ServerDefine.TYPE_CLEAR_POSSESSION_CHANGE:
                texts.Add(Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.value_0.ToString("X8")));
                // The count shown is value_1 minus value_2. For example, 10 and 4 give "6".
                texts.Add(((int)(QuestInfo.TemplateData.value_1 - QuestInfo.TemplateData.value_2)).ToString());
                break;
        }

        // A close_time of 0 means the quest has no deadline, so no time argument is added.
        if (QuestInfo.TemplateData.close_time != 0)
        {
            // Converts the remaining seconds to whole hours. For example, 100000 s gives 27 h,
            // which shows as 1 day. 3000 s gives 0 h. A deadline already an hour or more past
            // gives a negative value, which is clamped to 0.
            int FinishSetter = (int)(QuestInfo.TemplateData.close_time - (long)MCSystem.GetUnixTimeServerTime());

            FinishSetter = FinishSetter / 3600;

            if (FinishSetter >= 24)
            {
                texts.Add(string.Format(Localization.instance.Get("QUEST_TIME_TEXT_000"), (FinishSetter / 24)));
            }
            else
            {
                if (FinishSetter < 0) FinishSetter = 0;
                texts.Add(string.Format(Localization.instance.Get("QUEST_TIME_TEXT_001"), FinishSetter));
            }
        }



        // String.Format ignores unused arguments. If a template refers to more placeholders than
        // texts holds, it throws FormatException.
        labelMessage.Text = String.Format(
            Localization.instance.Get("QUESTTEXT_" + QuestInfo.TemplateData.text_type.ToString("000")),
            texts.ToArray()
            );
    }

    /// <summary>
    /// The chain is built from the inside out, with each wrap placing its popup in front. The
    /// display order is therefore item, ticket, money, exp, and then Done. Example: with money and
    /// exp rewards, the money popup shows first, its OK opens the exp popup, and that OK calls
    /// Quest.Done.
    /// </summary>
    void DoneQuest()
    {
        Action popupChain = delegate()
        {
            questGo.Done(QuestInfo);

        };
        if (QuestInfo.TemplateData.get_exp>0)
        {
            popupChain = CreatePopupChain(
                string.Format(Localization.instance.Get("QUEST_005"), QuestInfo.TemplateData.get_exp), popupChain);

        }
        if (QuestInfo.TemplateData.get_money > 0)
        {
            popupChain = CreatePopupChain(
                string.Format(Localization.instance.Get("QUEST_003"), QuestInfo.TemplateData.get_money), popupChain);
        }
        if (QuestInfo.TemplateData.get_ticket > 0)
        {
            popupChain = CreatePopupChain(
                string.Format(Localization.instance.Get("QUEST_004"), QuestInfo.TemplateData.get_ticket), popupChain);
        }
        if (QuestInfo.TemplateData.get_item > 0 && QuestInfo.TemplateData.get_item_count > 0)
        {
            popupChain = CreatePopupChain(
                string.Format(Localization.instance.Get("QUEST_006"),
                    Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.get_item.ToString("X8"))),
                popupChain);

        }
        popupChain();
    }

    /// <summary>
    /// Captures message and next for each call. The returned action shows an OK popup and runs next
    /// only when that popup's OK callback fires.
    /// </summary>
    Action CreatePopupChain(string message, Action next)
    {
        return delegate()
        {
            PopUpWindowFactory.CreateOk(message, delegate()
            {
                if (next != null) next();
            });
        };
    }

    /// <summary>
    /// クエストの報酬品はクリック可能なので
    /// アイテム情報ポップアップみたいな解説がポップアップさせる
    /// 
    /// </summary>

    void OnClickExp()
    {
        // The popup is parented to this row. Its controls are found by name across the whole
        // scene, and its close button is routed to this row's OnClickExpClose.
        GameObject go = UnityEngine.Object.Instantiate(this.questExpPrefab) as GameObject;
        go.transform.parent = this.transform;
        GameObject.Find("close_Button").GetComponent<UIButtonMessage>().target = this.gameObject;
        expIconSprite = GameObject.Find("item_Thumbnail").GetComponent<UISprite>();
        questButtomLabel = GameObject.Find("quest_Label_Buttom").GetComponent<UISysFontLabel>();
        quest_Labels = GameObject.Find("quest_Labels").GetComponent<UISysFontLabel>();
        // Same icon priority as SetButton. For ticket, money and exp, WaitBuildingSprite2 keeps
        // the popup sprite's own atlas and changes only the sprite name.
        if (QuestInfo.TemplateData != null)
        {
            if (QuestInfo.TemplateData.get_item > 0 && QuestInfo.TemplateData.get_item_count > 0)
            {
                StartCoroutine(WaitBuildingSprite(QuestInfo.TemplateData.get_item, expIconSprite));
            }
            else if (QuestInfo.TemplateData.get_ticket > 0)
            {
                StartCoroutine(WaitBuildingSprite2("Quest_Icon004", expIconSprite));
            }
            else if (QuestInfo.TemplateData.get_money > 0)
            {
                StartCoroutine(WaitBuildingSprite2("Quest_Icon001", expIconSprite));
            }
            else if (QuestInfo.TemplateData.get_exp > 0)
            {
                StartCoroutine(WaitBuildingSprite2("Quest_Icon002", expIconSprite));
            }
        }

        string necessary;


        // The text uses the order ticket, money, exp. When none of these apply, it falls back to
        // the item name.
        if (QuestInfo.TemplateData.get_ticket > 0)
            necessary = String.Format(Localization.instance.Get("GACHA_011"), QuestInfo.TemplateData.get_ticket);
        else if (QuestInfo.TemplateData.get_money > 0)
            necessary = String.Format(Localization.instance.Get("GACHA_010"), QuestInfo.TemplateData.get_money);
        else if (QuestInfo.TemplateData.get_exp > 0)
            necessary = String.Format(Localization.instance.Get("GACHA_012"), QuestInfo.TemplateData.get_exp);
        else
            necessary = Localization.instance.Get("ITEM_NAME_" + QuestInfo.TemplateData.get_item.ToString("X8"));


        quest_Labels.Text = String.Format(
            Localization.instance.Get("QUEST_013"),
            necessary
            );


        // For possession and capacity quests the hint looks up value_0 as the item; for facility
        // upgrades it uses value_1. Every other listed type gets a fixed hint key, and unknown
        // types fall back to QUEST_011.
        switch ((ServerDefine)QuestInfo.TemplateData.clear_type)
        {
            case ServerDefine.TYPE_CLEAR_POSSESSION:
            case ServerDefine.TYPE_CLEAR_CAPAVITY_LVUP:
                questHint(QuestInfo.TemplateData.value_0);
                break;
            case ServerDefine.TYPE_CLEAR_FACILITY_UPGRADE:
                questHint(QuestInfo.TemplateData.value_1);
                break;
            case ServerDefine.TYPE_CLEAR_MISSION:
                questButtomLabel.Text = Localization.instance.Get("QUEST_015");
                break;
            case ServerDefine.TYPE_CLEAR_FRIEND_NUM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_016");
                break;
            case ServerDefine.TYPE_CLEAR_TOWN_LV:
                questButtomLabel.Text = Localization.instance.Get("QUEST_017");
                break;
            case ServerDefine.TYPE_CLEAR_GACHA_NUM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_018");
                break;
            case ServerDefine.TYPE_CLEAR_LOGIN_NUM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_019");
                break;
            case ServerDefine.TYPE_CLEAR_LOGIN_RENEW_NUM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_020");
                break;
            case ServerDefine.TYPE_CLEAR_OPEN_ELEM_NUM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_021");
                break;
            case ServerDefine.TYPE_CLEAR_CHAIN:
                questButtomLabel.Text = Localization.instance.Get("QUEST_022");
                break;
            case ServerDefine.TYPE_CLEAR_RELEASE_BATTLE_FRIEND_NUM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_023");
                break;
            case ServerDefine.TYPE_CLEAR_WORLD_RELEASE:
                questButtomLabel.Text = Localization.instance.Get("QUEST_024");
                break;
            case ServerDefine.TYPE_CLEAR_BUILDING_LVUP:
                questButtomLabel.Text = Localization.instance.Get("QUEST_025");
                break;
            case ServerDefine.TYPE_CLEAR_PURCHASE_SHOP_ITEM:
                questButtomLabel.Text = Localization.instance.Get("QUEST_026");
                break;
            case ServerDefine.TYPE_CLEAR_POSSESSION_CHANGE:
                questButtomLabel.Text = Localization.instance.Get("QUEST_027");
                break;
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_INIT:
                questButtomLabel.Text = Localization.instance.Get("QUEST_028");
                break;
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_BRONZE:
                questButtomLabel.Text = Localization.instance.Get("QUEST_029");
                break;
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_SILVER:
                questButtomLabel.Text = Localization.instance.Get("QUEST_030");
                break;
            case ServerDefine.TYPE_CLEAR_MEDAL_GET_GOLD:
                questButtomLabel.Text = Localization.instance.Get("QUEST_031");
                break;
            case ServerDefine.TYPE_CLEAR_LOVE:
                questButtomLabel.Text = Localization.instance.Get("QUEST_032");
                break;
            case ServerDefine.TYPE_CLEAR_GACHA_OPEN:
                questButtomLabel.Text = Localization.instance.Get("QUEST_033");
                break;
            case ServerDefine.TYPE_CLEAR_SHOP_OPEN:
                questButtomLabel.Text = Localization.instance.Get("QUEST_034");
                break;
            case ServerDefine.TYPE_CLEAR_MASTER:
                questButtomLabel.Text = Localization.instance.Get("QUEST_035");
                break;
            case ServerDefine.TYPE_CLEAR_SHOP_MULTI://複数ショップクリア
                questButtomLabel.Text = Localization.instance.Get("QUEST_037");
                break;
            case ServerDefine.TYPE_CLEAR_FULLCHARA://キャラ全埋めクリア
                questButtomLabel.Text = Localization.instance.Get("QUEST_038");
                break;

            default:
                questButtomLabel.Text = Localization.instance.Get("QUEST_011");
                break;
        }


    }

    void OnClickExpClose()
    {


        // Finds the popup by the name Unity gives an instantiated prefab, the prefab name followed
        // by "(Clone)", and destroys the first match.
        Destroy(GameObject.Find("Quest_Exp(Clone)"));


    }


    /// <summary>
    /// クエストの開放条件が素材の場合のガイド表示
    /// </summary>
    /// <param name="object_Id"></param>

    void questHint(int object_Id)
    {
        // Searches four sources in a fixed order: NPC shop, gacha, login bonus, then quest
        // rewards. The first source still open that offers the item sets the hint and returns. If
        // none matches, QUEST_011 is shown. A shop entry counts when its close_time is 0 or still
        // ahead.
        tm_npc_shop_list tm_Npc = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_npc_shop_list>();

        foreach (tm_npc_shop_list_list n in tm_Npc.items)
        {

            if (object_Id == (int)n.item_template_id)
            {
                if (timeCheck((int)n.close_time) || n.close_time == 0)
                {
                    string message;
                    // Facility-upgrade quests word the shop hint with QUEST_036; all other quests
                    // use QUEST_007.
                    if(QuestInfo.TemplateData.clear_type == (uint)ServerDefine.TYPE_CLEAR_FACILITY_UPGRADE){
                        message= Localization.instance.Get("QUEST_036");
                    }else{
                        message = Localization.instance.Get("QUEST_007");
                    }
                    questButtomLabel.Text = String.Format(message, Localization.instance.Get("ITEM_NAME_" + object_Id.ToString("X8")));

                    return;
                }
            }

        }

        tm_gacha_item_list tm_Gacha = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_gacha_item_list>();
        tm_gacha_list tm_g = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_gacha_list>();

        foreach (tm_gacha_item_list_list e in tm_Gacha.items)
        {

            if (object_Id == (int)e.get_item)
            {
                foreach (tm_gacha_list_list n in tm_g.items)
                {
                    // The gacha item counts only when its gacha's close_time is still ahead. A
                    // close_time of 0 fails timeCheck here.
                    if (e.gacha_id == n.gacha_id && timeCheck((int)n.close_time))
                    {
                        string message = Localization.instance.Get("QUEST_008");
                        questButtomLabel.Text = String.Format(message, Localization.instance.Get("ITEM_NAME_" + object_Id.ToString("X8")));


                        return;
                    }
                }
            }
        }

        tm_login_bonus_item_info tm_Login_Bonus = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_login_bonus_item_info>();
        tm_login_bonus_info tm_l_b = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_login_bonus_info>();

        foreach (tm_login_bonus_item_info_list e in tm_Login_Bonus.items)
        {
            if (object_Id == (int)e.get_item_template_id)
            {
                foreach (tm_login_bonus_info_list n in tm_l_b.items)
                {
                    // The login bonus item counts only when the matching bonus's end_time is still
                    // ahead.
                    if (e.bonus_id == n.bonus_id && timeCheck((int)n.end_time))
                    {
                        string message = Localization.instance.Get("QUEST_009");

                        questButtomLabel.Text = String.Format(message, Localization.instance.Get("ITEM_NAME_" + object_Id.ToString("X8")));

                        return;
                    }
                }
            }
        }

        tm_quest_list tm_Quest = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_quest_list>();
        foreach (tm_quest_list_list n in tm_Quest.items)
        {
            // Matches quest templates that reward this item and whose close_time is still ahead.
            if (object_Id == (int)n.get_item && timeCheck((int)n.close_time))
            {
                string message = Localization.instance.Get("QUEST_010");

                questButtomLabel.Text = String.Format(message, Localization.instance.Get("ITEM_NAME_" + object_Id.ToString("X8")));
                return;
            }
        }



        questButtomLabel.Text = Localization.instance.Get("QUEST_011");
        return;

    }


    /// <summary>
    /// Returns true only while the server time is before the given time. A time of 0 always returns
    /// false, which is why the shop search also checks for 0 separately.
    /// </summary>
    bool timeCheck(int close_Time)
    {

        return MCSystem.GetUnixTimeServerTime() < (ulong)close_Time ? true : false;

    }
}
