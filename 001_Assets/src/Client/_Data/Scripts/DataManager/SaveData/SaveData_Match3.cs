using System.Collections;
using UnityEngine;

/// <summary>
/// マッチ3チュートリアルで使う情報を保存/読込するクラス
/// </summary>
public class SaveData_Match3 : ILocalSaveData<Hashtable>
{
	/// <summary>
	/// 初期化
	/// </summary>
	public SaveData_Match3()
	{
        
	}
    
	public bool IsFinishedTutorial { get; set; }

	#region ILocalSaveData Implement

	/// <summary>
	/// セーブデータへの変換
	/// </summary>
	public Hashtable Pack()
	{
		Hashtable hash = new Hashtable();
        
        hash["IsFinishedTutorial"] = this.IsFinishedTutorial;
        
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
		if (hash.ContainsKey("IsFinishedTutorial"))
		{
            // A missing key keeps the current value, so unpacking an empty hash changes nothing. A
            // fresh instance starts at false.
            this.IsFinishedTutorial = bool.Parse(hash["IsFinishedTutorial"].ToString());
		}
	}
    
	#endregion ILocalSaveData Implement
}
