/*
 * Shows one reward row on the Match 3 result screen. Match3_Result instantiates the row and calls
 * Init with the reward type, the server's minigame end reply and itself. Start then fills the
 * label from a localized format key and chooses an icon by type. The four help items and the fixed
 * reward kinds use sprites from the current atlas. Any other item id gets a thumbnail that
 * SetSprite loads from the parent's BuildingAtlas once it exists.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using System.Collections.Generic;

/// <summary>
/// 結果リスト表示クラス
/// Match3_Resultから下に並ぶ為、Match3_Resultから参照できる。
/// </summary>
public class Match3_Result_ListItem : MonoBehaviour
{
    public enum Type
    {
        /// <summary>
        /// None is the default value of type; Start leaves such a row with an empty label and a
        /// hidden icon.
        /// </summary>
        None,
        Grow,
        Ticket,
        Money,
        Exp,
        TicketPiece,
        Item,
    }

    private Type type;
    private Talrora.Net.roc_minigame_end minigameEnd;
    private Match3_Result result;

    /// <summary>
    /// テクスチャ
    /// </summary>
    public UISprite spriteIcon;

    /// <summary>
    /// 文章用ラベル
    /// </summary>
    public UISysFontLabel labelReward;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        // TableBody専用のパネルを削除する
        UIPanel panel = gameObject.GetComponentInChildren<UIPanel>();
        // GetComponentInChildren also searches this object itself, and only the first panel it
        // finds is removed.
        if (panel != null)
        {
            Destroy(panel);
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name='_type'>
    /// 種類
    /// </param>
    /// <param name='ro'>
    /// ミニゲーム終了情報
    /// </param>
    /// <param name='parent'>
    /// 結果画面
    /// </param>
    public void Init(Type _type, Talrora.Net.roc_minigame_end ro, Match3_Result parent)
    {
        type = _type;
        minigameEnd = ro;
        result = parent;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        // Stays true for every type except thumbnail items, whose scale is set later by SetSprite
        // once the atlas arrives.
        bool isFixThumbnailAtlasScale = true;

        //とりあえずアイコン削除
        spriteIcon.enabled = false;
        labelReward.Text = string.Empty;
        // 種類ごとの処理
        switch (type)
        {
            case Type.Grow:
                {
                    labelReward.Text = string.Format(Localization.instance.Get("MATCH3_028"), minigameEnd.grow_count);
                    spriteIcon.enabled = true;
                    spriteIcon.spriteName = "icon006_Big";
                    break;
                }
            case Type.Ticket:
                {
                    labelReward.Text = string.Format(Localization.instance.Get("QUEST_004"), minigameEnd.get_ticket);
                    spriteIcon.enabled = true;
                    spriteIcon.spriteName = "icon001_Big";
                    break;
                }
            case Type.Money:
                {
                    labelReward.Text = string.Format(Localization.instance.Get("QUEST_003"), minigameEnd.get_money);
                    spriteIcon.enabled = true;
                    spriteIcon.spriteName = "icon000_Big";
                    break;
                }
            case Type.Exp:
                {
                    labelReward.Text = string.Format(Localization.instance.Get("MATCH3_029"), minigameEnd.get_exp);
                    spriteIcon.enabled = true;
                    spriteIcon.spriteName = "icon002_Big";
                    break;
                }
            case Type.TicketPiece:
                {
                    // Ticket pieces reuse the MATCH3_026 item format, with the GARDENING_006 text
                    // as the name.
                    labelReward.Text = string.Format(Localization.instance.Get("MATCH3_026"),
                        Localization.instance.Get("GARDENING_006"), minigameEnd.get_ticket_piece);
                    spriteIcon.enabled = true;
                    spriteIcon.spriteName = "icon005_Big";
                    break;
                }
            case Type.Item:
                {
                    labelReward.Text = string.Format(Localization.instance.Get("MATCH3_026"),
                        Localization.instance.Get("ITEM_NAME_" + minigameEnd.get_item.ToString("X8")), minigameEnd.get_item_count);

                    if (minigameEnd.get_item == Match3.Define.HelpItemId_Hint)
                    {
                        spriteIcon.enabled = true;
                        spriteIcon.spriteName = "Button_Hint_01";
                    }
                    else if (minigameEnd.get_item == Match3.Define.HelpItemId_RandomVanish)
                    {
                        spriteIcon.enabled = true;
                        spriteIcon.spriteName = "09_Vanish";
                    }
                    else if (minigameEnd.get_item == Match3.Define.HelpItemId_Shuffle)
                    {
                        spriteIcon.enabled = true;
                        spriteIcon.spriteName = "08_Shuffle";
                    }
                    else if (minigameEnd.get_item == Match3.Define.HelpItemId_TimeAdd)
                    {
                        spriteIcon.enabled = true;
                        spriteIcon.spriteName = "07_Timer";
                    }
                    else
                    {
                        // Any id other than the four help items keeps its icon hidden until
                        // SetSprite finds the parent's BuildingAtlas.
                        StartCoroutine(SetSprite(spriteIcon));
                        isFixThumbnailAtlasScale = false;
                    }
                    break;
                }
        }
        
        if (isFixThumbnailAtlasScale)
        {
            // The scale read before MakePixelPerfect is passed to GameObjectUtil.FixScale
            // afterwards.
            Vector3 sca = spriteIcon.transform.localScale;
            spriteIcon.MakePixelPerfect();
            GameObjectUtil.FixScale(sca, spriteIcon.transform);
        }
    }

    IEnumerator SetSprite(UISprite sprite)
    {
        // アトラス取得待ち
        while (result.BuildingAtlas == null)
        {
            // Polls every frame. The atlas is set by the parent's asset bundle callback, and while
            // it stays null the icon stays hidden.
            yield return null;
        }

        // Unity's overloaded bool test is false once this object has been destroyed during the
        // wait.
        if (!gameObject)
        {
            yield break;
        }

        // スプライト設定
        Vector3 sca = sprite.transform.localScale;
        sprite.enabled = true;
        sprite.atlas = result.BuildingAtlas;
        // The thumbnail name is the id as 8 uppercase hex digits plus "_th", so id 255 gives
        // 000000FF_th.
        sprite.spriteName = minigameEnd.get_item.ToString("X8") + "_th";
        sprite.MakePixelPerfect();
        GameObjectUtil.FixThumbnailAtlasScale(sprite.transform);
        GameObjectUtil.FixScale(sca, sprite.transform);

        yield break;
    }
};
