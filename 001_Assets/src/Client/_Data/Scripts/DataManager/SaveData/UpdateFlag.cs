/*
 * Holds two boolean flags, Present and Friend, both false at construction, and saves them as a
 * Hashtable keyed by their names.
 */
using System.Collections;

/// <summary>
/// 更新フラグのセーブデータを管理するクラス
/// </summary>
public class UpdateFlag : ILocalSaveData<Hashtable>
{
	/// <summary>
	/// 初期化
	/// </summary>
	public UpdateFlag()
	{
		Present = false;
		Friend = false;
	}
	
	public bool Present { get; set; }
	public bool Friend { get; set; }

	#region ILocalSaveData Implement

	/// <summary>
	/// セーブデータへの変換
	/// </summary>
	public Hashtable Pack()
	{
		Hashtable hash = new Hashtable();
		
		hash["Present"] = this.Present;
		hash["Friend"] = this.Friend;

		return hash;
	}

	/// <summary>
	/// セーブデータからの解凍
	/// </summary>
	/// <param name='hash'>
	/// Hash.
	/// </param>
		public void Unpack(Hashtable hash)
	{		
		// A missing key keeps the current value, so on a new instance that flag stays false;
		// bool.Parse throws on text other than true or false.
		if (hash.ContainsKey("Present"))
		{
			this.Present = bool.Parse(hash["Present"].ToString());
		}
		
		if (hash.ContainsKey("Friend"))
		{
			this.Friend = bool.Parse(hash["Friend"].ToString());
		}
	}

	#endregion ILocalSaveData Implement
}
