using UnityEngine;
using MeldavelMC.Unity.IO;

/// <summary>
/// セーブデータマネージャー
/// </summary>
public static class SaveDataManager
{
	/// <summary>
	/// セーブデータ
	/// </summary>
	public static SaveData SaveData { get; private set; }
	
	/// <summary>
	/// 読込済みかどうか
	/// </summary>
	private static bool bLoaded = false;
	
	/// <summary>
	/// 保存先のパス取得
	/// </summary>
	private static string dir;
	
	/// <summary>
	/// 書込・読込始めたプレイヤーのid
	/// </summary>
	static int currentPlayerId = 0;

	/// <summary>
	/// 初期化
	/// </summary>
	static SaveDataManager()
	{
		// The folder name is a hash of a fixed string and each file name is a hash of the player
		// id, so every player id gets its own file in one folder.
		dir = MeldavelMC.Unity.MCSystem.PermanentDirectoryPath + "/" + MD5Hash.ComputeHash("savedata");
		if (!System.IO.Directory.Exists(dir))
		{
			System.IO.Directory.CreateDirectory(dir);
		}
		
		bLoaded = false;
		SaveData = new SaveData();
	}
		
	/// <summary>
	/// セーブデータの初期化
	/// </summary>
	/// <param name='player_id'>
	/// Player_id.
	/// </param>
	public static void Init(int player_id)
	{
		currentPlayerId = player_id;

		SaveData = new SaveData();
        // Marking the data as loaded first lets Save run, so that player's file is overwritten
        // with a new SaveData at once.
        bLoaded = true;
        Save();
	}

	/// <summary>
	/// セーブ
	/// </summary>
	public static bool Save()
	{
        // 読込、もしくは初期化済みでなければ何もしない		
		if (!bLoaded)
		{
			// Before Init or Load nothing is written, so the data made in the static constructor
			// never overwrites a file.
			return false;
		}
        
		byte[] read_data = SaveData.Pack();
		MCEncryptHelper.WriteToFile(read_data, Talrora.ClientDefine.SaveDataTDesKey, DataPath);
        
		return true;
	}

	/// <summary>
	/// 読込
	/// </summary>
	public static bool Load(int player_id)
	{
		// This must be set before DataPath is read, because the path depends on it.
		currentPlayerId = player_id;
        
		// bLoaded is set even when the file is missing or unreadable, so a later Save writes this
		// player's file instead of being skipped.
		bLoaded = true;
		if (!System.IO.File.Exists(DataPath))
		{
			return false;
		}
        
		byte[] read_data = MCEncryptHelper.ReadFromFile(Talrora.ClientDefine.SaveDataTDesKey, DataPath);
		if (read_data == null)
		{
			return false;
		}
		SaveData.Unpack(read_data);
        
		return true;
	}

	/// <summary>
	/// 保存先のパスを取得
	/// </summary>
	/// <value>The data path.</value>
	private static string DataPath
	{
		get
		{
			return dir + "/" + MD5Hash.ComputeHash(currentPlayerId.ToString());
		}
	}
}
