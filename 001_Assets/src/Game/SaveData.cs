/*
 * Holds the player's persistent game state and converts it to and from UTF-8 JSON bytes. Pack
 * gathers the scalar fields and the nested objects' own Pack results into one Hashtable keyed by
 * field name, then encodes it with MiniJSON. Unpack decodes the same shape and assigns only keys
 * that are present, so an absent key leaves the current value, which on a fresh object is the
 * constructor default. Unpack calls into the nested objects rather than creating them, so they
 * must already exist. SaveData_SnsAccountInfo uses the same pack/unpack pattern for two
 * id/display-name pairs.
 */
using System;
using System.Text;
using System.Collections;

public class SaveData
{
    public UInt64 lastReviewPopupViewedTime;
    public SaveData_SnsAccountInfo snsAccountInfo;
    public SaveData_FriendList friendList;
    public CharaList charaList;
    public QuestList questList;
    public int pictureUploadCount;
    public int lastWorld;
    public PresentLog presentLog;
    public int lastGetFriendHistoryTime;
    public bool bUnuseMagicWateringCan;
    public int lastShowNews;            //!< 最後にお知らせ画面を表示したNews.id
    public bool bHouseTap;
    public GachaList gachaList;
    public int lastLoginBonusId;        //!< 最後に遊んだ時の、ログインボーナスID
    public UpdateFlag updateFlag;
    public FriendVisit friendVisit;
    public SaveData_Match3 match3;

    /// <summary>
    /// Every nested object is created here so Pack and Unpack can call into it directly;
    /// bUnuseMagicWateringCan is the only field that starts true.
    /// </summary>
    public SaveData()
    {
        lastReviewPopupViewedTime = 0;
        snsAccountInfo = new SaveData_SnsAccountInfo();
        friendList = new SaveData_FriendList();
        charaList = new CharaList();
        questList = new QuestList();
        pictureUploadCount = 0;
        lastWorld = 0;
        presentLog = new PresentLog();
        lastGetFriendHistoryTime = 0;
        bUnuseMagicWateringCan = true;
        lastShowNews = 0;
        bHouseTap = false;
        gachaList = new GachaList();
        lastLoginBonusId = 0;
        updateFlag = new UpdateFlag();
        friendVisit = new FriendVisit();
        match3 = new SaveData_Match3();
    }

    public byte[] Pack()
    {
        Hashtable table = new Hashtable();


        // These key strings must match the ones Unpack checks; renaming one makes saved data
        // silently drop that value, because Unpack skips absent keys.
        table["lastReviewPopupViewedTime"] = lastReviewPopupViewedTime;
        table["snsAccountInfo"] = snsAccountInfo.Pack();
        table["friendList"] = friendList.Pack();
        table["charaList"] = charaList.Pack();
        table["questList"] = questList.Pack();
        table["pictureUploadCount"] = pictureUploadCount;
        table["lastWorld"] = lastWorld;
        table["presentLog"] = presentLog.Pack();
        table["lastGetFriendHistoryTime"] = lastGetFriendHistoryTime;
        table["bUnuseMagicWateringCan"] = bUnuseMagicWateringCan;
        table["lastShowNews"] = lastShowNews;
        table["bHouseTap"] = bHouseTap;
        table["gachaList"] = gachaList.Pack();
        table["lastLoginBonusId"] = lastLoginBonusId;
        table["updateFlag"] = updateFlag.Pack();
        table["friendVisit"] = friendVisit.Pack();
        table["match3"] = match3.Pack();

        // Nested Hashtables and ArrayLists from the sub-Pack calls are encoded as JSON objects and
        // arrays inside this one document.
        string json = MiniJSON.JsonEncode(table);

        return System.Text.Encoding.UTF8.GetBytes(json);

    }

    public void Unpack(byte[] datas)
    {
        Hashtable table;

        string json = System.Text.Encoding.UTF8.GetString(datas);
        // Precondition: the bytes must decode to a JSON object, since the cast and every
        // ContainsKey below rely on a Hashtable root.
        table = (Hashtable)MiniJSON.JsonDecode(json);

        if (table.ContainsKey("lastReviewPopupViewedTime"))
        {
            // Convert.ToUInt64 accepts whatever boxed numeric type the decoder produced for this
            // value.
            lastReviewPopupViewedTime = System.Convert.ToUInt64(table["lastReviewPopupViewedTime"]);
        }
        // Each nested object must get the same container kind its Pack produced: Hashtable for
        // snsAccountInfo, updateFlag and match3, ArrayList for the list-like fields.
        if (table.ContainsKey("snsAccountInfo"))
        {
            snsAccountInfo.Unpack((Hashtable)table["snsAccountInfo"]);
        }
        if (table.ContainsKey("friendList"))
        {
            friendList.Unpack((ArrayList)table["friendList"]);
        }
        if (table.ContainsKey("charaList"))
        {
            charaList.Unpack((ArrayList)table["charaList"]);
        }
        if (table.ContainsKey("questList"))
        {
            questList.Unpack((ArrayList)table["questList"]);
        }
        if (table.ContainsKey("pictureUploadCount"))
        {
            // ToString plus int.Parse accepts any boxed numeric type from the decoder, provided
            // its text is a plain integer such as 3.
            pictureUploadCount = int.Parse(table["pictureUploadCount"].ToString());
        }
        if (table.ContainsKey("lastWorld"))
        {
            lastWorld = int.Parse(table["lastWorld"].ToString());
        }
        if (table.ContainsKey("presentLog"))
        {
            presentLog.Unpack((ArrayList)table["presentLog"]);
        }
        if (table.ContainsKey("lastGetFriendHistoryTime"))
        {
            lastGetFriendHistoryTime = int.Parse(table["lastGetFriendHistoryTime"].ToString());
        }
        if (table.ContainsKey("bUnuseMagicWateringCan"))
        {
            // A decoded boolean true turns into the text "True", which bool.Parse accepts because
            // it ignores case.
            bUnuseMagicWateringCan = bool.Parse(table["bUnuseMagicWateringCan"].ToString());
        }
        if (table.ContainsKey("lastShowNews"))
        {
            lastShowNews = int.Parse(table["lastShowNews"].ToString());
        }
        if(table.ContainsKey("bHouseTap"))
        {
            bHouseTap = bool.Parse(table["bHouseTap"].ToString());
        }
        if (table.ContainsKey("gachaList"))
        {
            gachaList.Unpack((ArrayList)table["gachaList"]);
        }
        if (table.ContainsKey("lastLoginBonusId"))
        {
            lastLoginBonusId = int.Parse(table["lastLoginBonusId"].ToString());
        }
        if (table.ContainsKey("updateFlag"))
        {
            updateFlag.Unpack((Hashtable)table["updateFlag"]);
        }
        if (table.ContainsKey("friendVisit"))
        {
            friendVisit.Unpack((ArrayList)table["friendVisit"]);
        }
        if (table.ContainsKey("match3"))
        {
            match3.Unpack((Hashtable)table["match3"]);
		}
	}
}

/// <summary>
/// Stores the two SNS account pairs; null means no account is linked.
/// </summary>
public class SaveData_SnsAccountInfo : ILocalSaveData<Hashtable>
{
    public string twitterId;
    public string twitterDisplayName;
    public string facebookId;
    public string facebookDisplayName;
    public SaveData_SnsAccountInfo()
    {
        twitterId           = null;
        twitterDisplayName  = null;
        facebookId          = null;
        facebookDisplayName = null;
    }
    /// <summary>
    /// Null fields are left out rather than written as JSON null, so a cleared account leaves no
    /// key at all.
    /// </summary>
    public Hashtable Pack()
    {
        Hashtable table = new Hashtable();

        if (twitterId != null)
        {
            table["twitterId"] = twitterId;
        }
        if (twitterDisplayName != null)
        {
            table["twitterDisplayName"] = twitterDisplayName;
        }
        if (facebookId != null)
        {
            table["facebookId"] = facebookId;
        }
        if (facebookDisplayName != null)
        {
            table["facebookDisplayName"] = facebookDisplayName;
        }

        return table;
    }

    /// <summary>
    /// Unlike SaveData.Unpack, a missing key resets its field to null, so the object mirrors the
    /// table exactly instead of merging into its current values.
    /// </summary>
    public void Unpack(Hashtable table)
    {
        if (table.ContainsKey("twitterId"))
        {
            twitterId = table["twitterId"].ToString();
        }
        else
        {
            twitterId = null;
        }
        if (table.ContainsKey("twitterDisplayName"))
        {
            twitterDisplayName = table["twitterDisplayName"].ToString();
        }
        else
        {
            twitterDisplayName = null;
        }
        if (table.ContainsKey("facebookId"))
        {
            facebookId = table["facebookId"].ToString();
        }
        else
        {
            facebookId = null;
        }
        if (table.ContainsKey("facebookDisplayName"))
        {
            facebookDisplayName = table["facebookDisplayName"].ToString();
        }
        else
        {
            facebookDisplayName = null;
        }
    }

    /// <summary>
    /// The id and display name are always set together, which keeps each pair consistent for Pack.
    /// </summary>
    public void setTwitterAccountInfo(string _twitterId, string _twitterDisplayName)
    {
        twitterId = _twitterId;
        twitterDisplayName = _twitterDisplayName;
    }
    public void setFacebookAccountInfo(string _facebookId, string _facebookDisplayName)
    {
        facebookId = _facebookId;
        facebookDisplayName = _facebookDisplayName;
    }
    /// <summary>
    /// Clearing both fields to null makes Pack omit this account's keys.
    /// </summary>
    public void clearTwitterAccountInfo()
    {
        twitterId = null;
        twitterDisplayName = null;
    }
    public void clearFacebookAccountInfo()
    {
        facebookId = null;
        facebookDisplayName = null;
    }
}
