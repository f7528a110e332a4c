/*
 * Stores friends as records with a player id, name, town level and optional Twitter, Facebook and
 * Game Center id/display-name pairs, where null means the friend isn't linked through that
 * service. Records are added and updated per service through public wrappers that pass null for
 * the other services, and a null passed to the shared update leaves that field as it was. Lookups
 * return list indexes, -1 when not found, which the update methods then take. Removal by service
 * clears that service's pair, or deletes the whole record when the other two service ids are both
 * null.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンド情報のセーブデータを管理するクラス
/// </summary>
public class SaveData_FriendList : ILocalSaveData<ArrayList>
{
	/// <summary>
	/// フレンド情報のセーブデータ
	/// </summary>
	public class Item
	{
		/// <summary>
		/// Key for lookups and removals; getFriendIdList leaves out records whose id is 0.
		/// </summary>
		public uint playerId;
		public string playerName;
		public int townLevel;
		
		/// <summary>
		/// Per-service id and display name; the getFriendIdListBy methods treat a non-null id as
		/// linked.
		/// </summary>
		public string twitterId;
		public string twitterDisplayName;
		
		public string facebookId;
		public string facebookDisplayName;
		
		public string gameCenterId;
		public string gameCenterDisplayName;
	}
	
	/// <summary>
	/// フレンド情報リスト
	/// </summary>
	List<Item> items;
	

	/// <summary>
	/// 初期化
	/// </summary>
	public SaveData_FriendList()
	{
		items = new List<Item>();
	}
	
	/// <summary>
	/// セーブデータへの変換
	/// </summary>
	public ArrayList Pack()
	{
		ArrayList list = new ArrayList();
		
		foreach( Item item in items )
		{
			Hashtable hash = new Hashtable();
			
			hash["playerId"] = item.playerId;
			hash["playerName"] = item.playerName;
			hash["townLevel"] = item.townLevel;
			
			// Null service fields are left out of the hash rather than stored, and Unpack turns a
			// missing key back into null, so an unlinked service stays unlinked after a save and
			// load.
			if( item.twitterId != null )
			{
				hash["twitterId"] = item.twitterId;
			}
			
			if( item.twitterDisplayName != null )
			{
				hash["twitterDisplayName"] = item.twitterDisplayName;
			}
			
			if( item.facebookId != null )
			{
				hash["facebookId"] = item.facebookId;
			}
			
			if( item.facebookDisplayName != null )
			{
				hash["facebookDisplayName"] = item.facebookDisplayName;
			}

			if( item.gameCenterId != null )
			{
				hash["gameCenterId"] = item.gameCenterId;
			}
			
			if( item.gameCenterDisplayName != null )
			{
				hash["gameCenterDisplayName"] = item.gameCenterDisplayName;
			}
			
			list.Add( hash );
		}
		
		return list;
	}
	
	/// <summary>
	/// セーブデータからの解凍
	/// </summary>
	/// <param name='list'>
	/// List.
	/// </param>
	public void Unpack( ArrayList list )
	{
		// Replaces all records; playerId and townLevel stay 0 when absent, and uint.Parse or
		// int.Parse throws on text that doesn't fit, such as a negative playerId.
		this.items.Clear();
		
		foreach( Hashtable h in list )
		{
			Item item = new Item();
			
			if( h.ContainsKey("playerId") )
			{
				item.playerId = uint.Parse( h["playerId"].ToString() );
			}
			
			if( h.ContainsKey("playerName") )
			{
				item.playerName = h["playerName"].ToString();
			}

			if( h.ContainsKey("townLevel") )
			{
				item.townLevel = int.Parse( h["townLevel"].ToString() );
			}
			
			if( h.ContainsKey("twitterId") )
			{
				item.twitterId = h["twitterId"].ToString();
			}
			else
			{
				item.twitterId = null;
			}
			
			if( h.ContainsKey("twitterDisplayName") )
			{
				item.twitterDisplayName = h["twitterDisplayName"].ToString();
			}
			else
			{
				item.twitterDisplayName = null;
			}
			
			if( h.ContainsKey("facebookId") )
			{
				item.facebookId = h["facebookId"].ToString();
			}
			else
			{
				item.facebookId = null;
			}
			
			if( h.ContainsKey("facebookDisplayName") )
			{
				item.facebookDisplayName = h["facebookDisplayName"].ToString();
			}
			else
			{
				item.facebookDisplayName = null;
			}
			
			if( h.ContainsKey("gameCenterId") )
			{
				item.gameCenterId = h["gameCenterId"].ToString();
			}
			else
			{
				item.gameCenterId = null;
			}
			
			if( h.ContainsKey("gameCenterDisplayName") )
			{
				item.gameCenterDisplayName = h["gameCenterDisplayName"].ToString();
			}
			else
			{
				item.gameCenterDisplayName = null;
			}
			
			this.items.Add( item );
		}
	}
	
	/// <summary>
	/// フレンド情報の数を取得する
	/// </summary>
	public int getFriendCount()
	{
		return items.Count;	
	}


	/// <summary>
	/// Returns the live list, so changes made by the caller act on the saved data directly.
	/// </summary>
	public List<Item> getList()
	{
		return items;
	}
	
	/// <summary>
	/// indexからフレンド情報を取得する
	/// </summary>
	/// <returns>フレンド情報</returns>
	public Item getFriendInfoByIndex( int index )
	{
		// Unchecked indexing that throws on a bad index, unlike getFriendInfo, which returns null.
		return items[ index ];	
	}
	
	/// <summary>
	/// Playerのidからフレンド情報のindexを検索し取得する
	/// </summary>
	/// <returns>フレンド情報のindex</returns>
	public int getFriendInfoIndexByPlayerId( uint playerId )
	{
		// Linear search returning the first match's index; removals shift later records down, so
		// an index found earlier can point at another friend afterwards.
		for( int i = 0; i < items.Count; i ++ )
		{
			if( items[ i ].playerId == playerId )
			{
				return i;
			}			
		}
		return -1;
	}
	
	/// <summary>
	/// twitterIdからフレンド情報のindexを検索し取得する
	/// </summary>
	/// <returns>フレンド情報のindex</returns>
	public int getFriendInfoIndexByTwitterId( string twitterId )
	{
		// String == compares values, so a null argument matches the first record that has no
		// Twitter id.
		for( int i = 0; i < items.Count; i ++ )
		{
			if( items[ i ].twitterId == twitterId )
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// facebookIdからフレンド情報のindexを検索し取得する
	/// </summary>
	/// <returns>フレンド情報のindex</returns>
	public int getFriendInfoIndexByFacebookId( string facebookId)
	{
		// Same value comparison as the Twitter lookup; a null facebookId matches the first record
		// without a Facebook id.
		for( int i = 0; i < items.Count; i ++ )
		{
			if( items[ i ].facebookId == facebookId )
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// gameCenterIdからフレンド情報のindexを検索し取得する
	/// </summary>
	/// <returns>フレンド情報のindex</returns>
	public int getFriendInfoIndexByGameCenterId( string gameCenterId )
	{
		// Same value comparison; a null gameCenterId matches the first record without a Game
		// Center id.
		for( int i = 0; i < items.Count; i ++ )
		{
			if( items[ i ].gameCenterId == gameCenterId )
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// フレンド情報をindex指定で取得する
	/// </summary>
	/// <returns>フレンド情報</returns>
	public Item getFriendInfo( int index )
	{
		// Bounds-checked, so the -1 from a failed lookup gives null here instead of throwing.
		if( 0 > index || items.Count <= index )
		{
			return null;
		}
		return items[ index ];
	}

	/// <summary>
	/// フレンド全ての場合
	/// フレンドIdのリストを取得する
	/// </summary>
	/// <returns>
	/// playerId一覧
	/// </returns>
	public List<uint> getFriendIdList()
	{
		// Keeps list order and skips records whose playerId is 0; duplicate ids are not filtered.
		List<uint> idList = new List<uint>();
		for( int i = 0; i < items.Count; ++i )
		{
			if( items[i].playerId != 0 )
			{
				idList.Add( items[i].playerId );
			}
		}
		return idList;
	}
	
	/// <summary>
	/// Facebook連動してるフレンドの場合
	/// フレンドIdのリストを取得する
	/// </summary>
	/// <returns>
	/// playerId一覧
	/// </returns>
	public List<uint> getFriendIdListByFacebook()
	{
		// Includes a record whenever its Facebook id is non-null, whatever its other links.
		List<uint> idList = new List<uint>();
		for( int i = 0; i < items.Count; ++i )
		{
			if( items[i].facebookId != null )
			{
				idList.Add( items[i].playerId );
			}
		}
		return idList;
	}
	
	/// <summary>
	/// Twitter連動してるフレンドの場合
	/// フレンドIdのリストを取得する
	/// </summary>
	/// <returns>
	/// playerId一覧
	/// </returns>
	public List<uint> getFriendIdListByTwitter()
	{
		// Twitter counterpart: includes each record with a non-null twitterId.
		List<uint> idList = new List<uint>();
		for( int i = 0; i < items.Count; ++i )
		{
			if( items[i].twitterId != null )
			{
				idList.Add( items[i].playerId );
			}
		}
		return idList;
	}

	/// <summary>
	/// GameCenter連動してるフレンドの場合
	/// フレンドIdのリストを取得する
	/// </summary>
	/// <returns>
	/// playerId一覧
	/// </returns>
	public List<uint> getFriendIdListByGameCenter()
	{
		// Game Center counterpart: includes each record with a non-null gameCenterId.
		List<uint> idList = new List<uint>();
		for( int i = 0; i < items.Count; ++i )
		{
			if( items[i].gameCenterId != null )
			{
				idList.Add( items[i].playerId );
			}
		}
		return idList;
	}
	
		
	/// <summary>
	/// フレンド情報更新
	/// </summary>
	/// <param name='index'>フレンド情報のindex</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	private void updateFriendInfo( int index, string playerName, int townLevel, string twitterId, string twitterDisplayName, string facebookId, string facebookDisplayName, string gameCenterId, string gameCenterDisplayName )
	{
		// Out-of-range indexes, including -1 from a failed lookup, are ignored. Name and town
		// level are always overwritten, while each service field changes only when its argument is
		// non-null, so a wrapper passing nulls for the other services leaves their links intact,
		// and no call here can clear a link.
		if( 0 > index || items.Count <= index )
		{
			return;
		}
		
		Item item = items[ index ];
		
		item.playerName = playerName;
		item.townLevel = townLevel;

		if( twitterId != null )
		{
			item.twitterId = twitterId;
		}
		
		if( twitterDisplayName != null )
		{
			item.twitterDisplayName = twitterDisplayName;
		}
		
		if( facebookId != null )
		{
			item.facebookId = facebookId;
		}
		
		if( facebookDisplayName != null )
		{
			item.facebookDisplayName = facebookDisplayName;
		}
		
		if( gameCenterId != null )
		{
			item.gameCenterId = gameCenterId;
		}
		
		if( gameCenterDisplayName != null )
		{
			item.gameCenterDisplayName = gameCenterDisplayName;
		}
	}
	
	/// <summary>
	/// フレンド情報更新(Twitter)
	/// </summary>
	/// <param name='index'>フレンド情報のindex</param>
	/// <param name='twitterDisplayName'>表示名</param>
	/// <param name='twitterId'>TwitterId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	public void updateFriendInfoByTwitter( int index, string playerName, int townLevel, string twitterId, string twitterDisplayName )
	{
		// Passes null for Facebook and Game Center, so their existing values stay unchanged.
		updateFriendInfo( index, playerName, townLevel, twitterId, twitterDisplayName, null, null, null, null );
	}
	
	/// <summary>
	/// フレンド情報更新(Facebook)
	/// </summary>
	/// <param name='index'>フレンド情報のindex</param>
	/// <param name='facebookDisplayName'>表示名</param>
	/// <param name='facebookId'>FacebookId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	public void updateFriendInfoByFacebook( int index, string playerName, int townLevel, string facebookId, string facebookDisplayName )
	{
		// Passes null for Twitter and Game Center, which leaves those links as they are.
		updateFriendInfo( index, playerName, townLevel, null, null, facebookId, facebookDisplayName, null, null );
	}
	
	/// <summary>
	/// フレンド情報更新(GameCenter)
	/// </summary>
	/// <param name='index'>フレンド情報のindex</param>
	/// <param name='gameCenterDisplayName'>表示名</param>
	/// <param name='gameCenterId'>gameCenterId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	public void updateFriendInfoByGameCenter( int index, string playerName, int townLevel, string gameCenterId, string gameCenterDisplayName )
	{
		// Passes null for Twitter and Facebook, leaving those links untouched.
		updateFriendInfo( index, playerName, townLevel, null, null, null, null, gameCenterId, gameCenterDisplayName );
	}
	
	
	/// <summary>
	/// 新規フレンド情報登録
	/// </summary>
	/// <param name='playerId'>フレンド対象のPlayerId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	private void addFriendInfo( uint playerId, string playerName, int townLevel, string twitterId, string twitterDisplayName, string facebookId, string facebookDisplayName, string gameCenterId, string gameCenterDisplayName )
	{
		// Appends without checking for an existing playerId, so adding a player already listed
		// through another service creates a second record; an index from the lookups passed to an
		// update method keeps a single record instead.
		Item item = new Item();
		item.playerId = playerId;
		item.playerName = playerName;
		item.townLevel = townLevel;
		item.twitterId = twitterId;
		item.twitterDisplayName = twitterDisplayName;
		item.facebookId = facebookId;
		item.facebookDisplayName = facebookDisplayName;
		item.gameCenterId = gameCenterId;
		item.gameCenterDisplayName = gameCenterDisplayName;
		items.Add(item);
	}
	
	/// <summary>
	/// 新規フレンド情報登録
	/// </summary>
	/// <param name='playerId'>フレンド対象のPlayerId</param>
	/// <param name='twitterDisplayName'>表示名</param>
	/// <param name='twitterId'>TwitterId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	public void addFriendInfoByTwitter( uint playerId, string playerName, int townLevel, string twitterId, string twitterDisplayName )
	{
		// Creates a record linked only to Twitter; the other service fields start null.
		addFriendInfo( playerId, playerName, townLevel, twitterId, twitterDisplayName, null, null, null, null );
	}
	
	/// <summary>
	/// 新規フレンド情報登録
	/// </summary>
	/// <param name='playerId'>フレンド対象のPlayerId</param>
	/// <param name='facebookDisplayName'>表示名</param>
	/// <param name='facebookId'>FacebookId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	public void addFriendInfoByFacebook( uint playerId, string playerName, int townLevel, string facebookId, string facebookDisplayName )
	{
		// Creates a record linked only to Facebook, with no duplicate check on playerId.
		addFriendInfo( playerId, playerName, townLevel, null, null, facebookId, facebookDisplayName, null, null );
	}
	
	/// <summary>
	/// 新規フレンド情報登録
	/// </summary>
	/// <param name='playerId'>フレンド対象のPlayerId</param>
	/// <param name='gameCenterDisplayName'>表示名</param>
	/// <param name='gameCenterId'>GameCenterId</param>
	/// <param name='playerName'>Player名</param>
	/// <param name='townLevel'>主人公レベル</param>
	public void addFriendInfoByGameCenter( uint playerId, string playerName, int townLevel, string gameCenterId, string gameCenterDisplayName )
	{
		// Creates a record linked only to Game Center, with no duplicate check on playerId.
		addFriendInfo( playerId, playerName, townLevel, null, null, null, null, gameCenterId, gameCenterDisplayName );
	}
	
	/// <summary>
	/// フレンド情報から削除
	/// </summary>
	/// <param name='playerId'>フレンド対象のPlayerId</param>
	public void removeFriendInfo( uint playerId )
	{
		// Removes only the first record with the given playerId, whatever services it is linked
		// to; an unknown id does nothing.
		for( int i = 0; i < items.Count; i ++ )
		{
			if( items[i].playerId == playerId )
			{
				items.RemoveAt( i );
				return;
			}
		}
	}
	
	/// <summary>
	/// 指定FriendをTwitterのみもフレンドかを削除
	/// twitterIdの情報しかないFriendは削除する
	/// Friend情報が残してほしい場合は別途関数を作成ください
	/// </summary>
	/// <param name='playerIdList'>フレンド対象のPlayerIdリスト</param>
	public void removeFriendInfoByTwitter( List<uint> playerIdList )
	{
		// For each id, acts on the first matching record only and then breaks, so the cached count
		// and index are never used after RemoveAt shifts the list. Example: a record linked to
		// Twitter and Facebook loses its Twitter pair but stays; a later
		// removeFriendInfoByFacebook for the same id deletes it, since both other ids are then
		// null.
		foreach( uint playerId in playerIdList )
		{
			Item item = null;
			for( int i = 0, count = items.Count; i < count; i ++ )
			{
				item = items[i];
				if( playerId != item.playerId )
				{
					continue;
				}
				
				// twitter情報のみのときのみfriend情報を削除
				if( ( item.facebookId == null ) && ( item.gameCenterId == null ) )
				{
					items.RemoveAt( i );
				}
				else
				{
					// それ以外のときはtwitter情報を削除
					item.twitterId = null;
					item.twitterDisplayName = null;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// 指定FriendをFacebookのみもフレンドかを削除
	/// FacebookのIdしかないFriendは削除する
	/// Friend情報が残してほしい場合は別途関数を作成ください
	/// </summary>
	/// <param name='playerIdList'>フレンド対象のPlayerIdリスト</param>
	public void removeFriendInfoByFacebook( List<uint> playerIdList )
	{
		// Same steps as the Twitter version, with Facebook as the service cleared and Twitter and
		// Game Center as the ids that keep a record alive.
		foreach( uint playerId in playerIdList )
		{
			Item item = null;
			for( int i = 0, count = items.Count; i < count; i ++ )
			{
				item = items[i];
				if( playerId != item.playerId )
				{
					continue;
				}
				
				// facebook情報のみのときのみfriend情報を削除
				if( ( item.twitterId == null )  && ( item.gameCenterId == null ) )
				{
					items.RemoveAt( i );
				}
				else
				{
					// それ以外のときはfacebook情報を削除
					item.facebookId = null;
					item.facebookDisplayName = null;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// 指定FriendをGameCenterのみもフレンドかを削除
	/// gameCenterIdの情報しかないFriendは削除する
	/// Friend情報が残してほしい場合は別途関数を作成ください
	/// </summary>
	/// <param name='playerIdList'>フレンド対象のPlayerIdリスト</param>
	public void removeFriendInfoByGameCenter( List<uint> playerIdList )
	{
		// Same steps for Game Center: the record is deleted when both its Twitter and Facebook ids
		// are null; otherwise only its Game Center pair is cleared.
		foreach( uint playerId in playerIdList )
		{
			Item item = null;
			for( int i = 0, count = items.Count; i < count; i ++ )
			{
				item = items[i];
				if( playerId != item.playerId )
				{
					continue;
				}
				
				// gameCenter情報のみのときのみfriend情報を削除
				if( ( item.twitterId == null )  && ( item.facebookId == null ) )
				{
					items.RemoveAt( i );
				}
				else
				{
					// それ以外のときはgameCenter情報を削除
					item.gameCenterId = null;
					item.gameCenterDisplayName = null;
				}
				break;
			}
		}
	}
}
