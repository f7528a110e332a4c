/*
 * Draws one roof entry in the house window and turns a tap on it into a roof choice. Update
 * compares the entry's ID with the house's current roof and the held decorations, and rebuilds the
 * entry from one of three prefabs only when that state changes. The buy look also computes
 * unlockFlag, which OnPress passes to SubWindowHouse.SelectItem. A coroutine draws the thumbnail
 * once the parent window's atlas is loaded.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;
using System.Collections;
using System.Collections.Generic;

public class SubWindowHouseItem : MonoBehaviour {
    public int itemID;
    MapObjectInfo.Item itemInfo;

    public int touchFlag;
    public int unlockFlag;
    public GameObject[] itemPrefab;
    public GameObject itemObject;

    /// <summary>
    /// ItemNone is the default, so the first Update always builds a look; the other three states
    /// use itemPrefab 0, 1 and 2.
    /// </summary>
    enum Type{ ItemNone, ItemSet, ItemPos, ItemBuy };

    Type state;

    SubWindowHouse subWindow;

    bool bDestroy;


    public void Init(int _itemID, SubWindowHouse parent)
    {
        itemID = _itemID;
        itemInfo = MapObjectInfo.GetItemFromID(itemID);

        subWindow = parent;
        bDestroy = false;
    }

    void OnDestroy()
    {
        bDestroy = true;
    }


    void Update()
    {
        Type nextType = Type.ItemNone;

        // ID 0 shows as current when the house's decorationId is 0.
        if (SubWindowHouse.GetDecorationID() == itemID)
            nextType = Type.ItemSet;
        else if (MapObjectPutList.GetDecoration(itemID))
            nextType = Type.ItemPos;
        else
            nextType = Type.ItemBuy;

        if (state == nextType)
            return;
        state = nextType;

        if (state == Type.ItemSet)
            CreateTypeSet();
        else if (state == Type.ItemPos)
            CreateTypePos();
        else if (state == Type.ItemBuy)
            CreateTypeBuy();
    }

    void CreateTypeSet()
    {
        CreateItemObject(0);

        SetItemName(itemObject);

        SetThumbnail(itemObject);
    }

    void CreateTypePos()
    {
        CreateItemObject(1);

        SetItemName(itemObject);

        SetThumbnail(itemObject);
    }

    void CreateTypeBuy()
    {
        CreateItemObject(2);

        SetItemName(itemObject);
        
        SetThumbnail(itemObject);

        int ticket = itemInfo.PayPrice;
        int money = itemInfo.CoinPrice;

        tm_unlock_trigger_info unlockTemplate = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_unlock_trigger_info>();
        tm_unlock_trigger_info_list unlockInfo = unlockTemplate.GetFromID(itemID);
        if (unlockInfo == null)
        {
            itemObject.transform.Find("Unlock").gameObject.SetActive(false);
        }
        else if (unlockInfo.Unlock())
        {
            itemObject.transform.Find("Unlock").gameObject.SetActive(false);
        }
        else
        {
            UISysFontLabel labelLevel = itemObject.transform.Find("Unlock/Level").GetComponent<UISysFontLabel>();
            if (unlockInfo.unlock_type == 0)
                labelLevel.Text = string.Format(Localization.instance.Get("GARDENING_001"), unlockInfo.unlock_value);
            // Bit 1 marks an unmet unlock trigger; only unlock_type 0 gets level text, and other
            // types keep the prefab's label.
            unlockFlag |= 1;
        }

        // Bits 2 and 4 mark too little money or too few tickets. For example, money 300 against a
        // CoinPrice of 500 sets bit 2 and turns the price red.
        if (GameDataManager.PlayerInfo.money < money)
            unlockFlag |= 2;
        if (GameDataManager.PlayerInfo.total_ticket < ticket)
            unlockFlag |= 4;


        UISysFontLabel labelPrice = itemObject.transform.Find("Panel/Price/label_price").GetComponent<UISysFontLabel>();
        // A ticket price takes the display and swaps the icon to icon001; otherwise the coin price
        // is shown.
        if (ticket > 0)
        {
            labelPrice.Text = ticket.ToString();

            UISprite spriteIcon = itemObject.transform.Find("Panel/Price/Sprite (icon000)").GetComponent<UISprite>();
            spriteIcon.spriteName = "icon001";
            spriteIcon.MakePixelPerfect();
        }
        else
        {
            labelPrice.Text = money.ToString();
        }

        if ((unlockFlag & (2 | 4)) != 0)
            labelPrice.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
    }

    void CreateItemObject(int type)
    {
        // Only one look object exists at a time, so the previous one is destroyed first.
        if (itemObject != null)
            Destroy(itemObject);

        itemObject = Instantiate(itemPrefab[type]) as GameObject;
        itemObject.transform.parent = transform;
        itemObject.transform.localPosition = Vector3.zero;
    }

    void SetItemName(GameObject obj)
    {
        int id;
        // ID 0 is the default-roof slot and is named after the house's default roof ID.
        if (itemID == 0)
            id = MapObject.GetRoofDefaultID(SubWindowHouse.GetItemID());
        else
            id = itemID;
        UISysFontLabel labelViewName = itemObject.transform.Find("Panel/label/label_roof_name").GetComponent<UISysFontLabel>();
        labelViewName.Text = Localization.instance.Get(string.Format("ITEM_NAME_{0}", id.ToString("X8")));
    }

    void SetThumbnail(GameObject obj)
    {
        // Stopping by name first leaves at most one thumbnail coroutine running when the look is
        // rebuilt.
        StopCoroutine("_SetThumbnail");
        StartCoroutine("_SetThumbnail", obj);
    }

    IEnumerator _SetThumbnail(GameObject obj)
    {
        while (subWindow.ThmAtlas == null)
        {
            yield return null;
        }

        // The wait can span many frames, so bDestroy is read only after it ends.
        if (bDestroy)
            yield break;

        int id;
        if (itemID == 0)
            id = MapObject.GetRoofDefaultID(SubWindowHouse.GetItemID());
        else
            id = itemID;
        UISprite sprite = obj.transform.Find("Panel/thumbnail").GetComponent<UISprite>();
        // The scale before MakePixelPerfect is kept, then restored by FixScale after the atlas
        // scale fix.
        Vector3 baseScale = sprite.transform.localScale;
        sprite.atlas = subWindow.ThmAtlas.GetComponent<UIAtlas>();
        sprite.spriteName = MapObject.GetRoofFilePath(id) + "_th";
        sprite.MakePixelPerfect();

        GameObjectUtil.FixThumbnailAtlasScale(sprite.transform);
        GameObjectUtil.FixScale(baseScale, sprite.transform);
    }

    void OnDrag()
    {
        // A drag sets bit 2, so touchFlag is no longer 1 and the release in OnPress is ignored.
        touchFlag |= 2;
    }

    void OnPress(bool bFlag)
    {
        // アンロック判定.
        if (!TutorialCompletion.UnlockItem(itemID))
            return;

        if (bFlag == true)
        {
            touchFlag = 1;
        }
        else
        {
            if (touchFlag != 1)
                return;

            SubWindowHouse.SelectItem(unlockFlag, itemID);
        }
    }
}
