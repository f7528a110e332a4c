/*
 * Sends game API requests and handles their results. A caller sets up a request and calls Connect,
 * which checks that an API server is known, fills in the player ID and queues the request with the
 * request manager. ConnectToServer then fills in the version fields at send time, validates them
 * and posts the form data with a hash appended. DidLoad receives the connection result. It shows
 * error dialogs, retry prompts or scene changes as needed, then reports to the stored callback and
 * calls finishProc. Subclasses override ApiName, IsSync, ToPostData, Pack and Unpack, and add
 * their own fields after the base ones.
 */
#define _MC_ENABLE_CONSOLE_LOG_
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Talrora.Net.Cache;
using System.Security.Cryptography;
using MeldavelMC.Unity;
namespace Talrora.Net
{
	public class ReqApiBase
	{
		/// <summary>
		/// Result codes listed here skip the error-dialog switch in DidLoad. They still set IsError
		/// and go through the plain notification path.
		/// </summary>
		private readonly ServerResultCode[] dialogIgnoreResults = new ServerResultCode[]
		{
			ServerResultCode.E_ASSOCIATE_DATAMISMATCH,
			ServerResultCode.SERVER_MAINTENANCE_ERR,
            ServerResultCode.ERROR_TWFB_OTHER_REGISTER,
            ServerResultCode.ERROR_TWFB_NOT_REGISTER
		};

		// kktのデバッグ用カウンタ
		public int talrora_debug
		{
			get;
			set;
		}
		
		// 通信先のプレイヤーID
		public uint player_id
		{
			get;
			set;
		}

		// アイテムテーブルのバージョン
		public uint item_version_id
		{
			get;
			set;
		}
		
		// プレイヤーテーブルのバージョン
		public uint player_version_id
		{
			get;
			set;
		}
		
		// キャラクタテーブルのバージョン
		public uint chara_version_id
		{
			get;
			set;
		}
		
		// 国際化テーブル(音声以外)のバージョン
		public uint localize_version_id
		{
			get;
			set;
		}

		// 国際化テーブル(音声)のバージョン
		public uint sound_version_id
		{
			get;
			set;
		}

		// マップテーブルのバージョン
		public uint map_version_id
		{
			get;
			set;
		}

		// アプリケーションのバージョン
		public string app_version_id
		{
			get;
			set;
		}

		// APIバージョン
		public uint api_version_id
		{
			get;
			set;
		}

		// ガチャテーブルのバージョン
		public uint gacha_version_id
		{
			get;
			set;
		}

		//　iosバージョン
		public uint os_version_id
		{
			get;
			set;
		}
			
		/// <summary>
		/// IsRetry starts false, so a failed sync request shows the error dialog rather than the
		/// retry prompt unless a caller turns retry on.
		/// </summary>
		public ReqApiBase()
		{
			this.IsRetry = false;
			this.OverwriteErrorString = new Dictionary<ServerResultCode, string>();
		}
		
		/// <summary>
		/// The int and uint checks use each type's full range and cannot fail, so this returns
		/// false only when app_version_id is null or empty.
		/// </summary>
		public virtual bool IsValid()
		{
			if (!IsValid_int(this.talrora_debug, false, -2147483648, 2147483647))
			{
				return false;
			}
			if (!IsValid_uint(this.player_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.item_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.player_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.chara_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.localize_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.sound_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.map_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_string(this.app_version_id, true))
			{
				return false;
			}
			if (!IsValid_uint(this.api_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.gacha_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.os_version_id, true, 0, 4294967295U))
			{
				return false;
			}
			return true;
		}
		
		//　URLクエリの作成
		public virtual string ToURLQuery()
		{
			// Nothing is appended, so this always returns an empty string.
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}
		
		//　POSTデータの作成
		public virtual string ToPostData()
		{
			// The order here matches Pack and Unpack. Only app_version_id is escaped; the numbers
			// go out in decimal. Example:
			// "talrora_debug=0&player_id=42&item_version_id=3&…&app_version_id=1.2.0&…&os_version_id=0".
			StringBuilder sb = new StringBuilder();
			
			sb.Append("talrora_debug=" + this.talrora_debug);
			sb.Append("&player_id=" + this.player_id);
			sb.Append("&item_version_id=" + this.item_version_id);
			sb.Append("&player_version_id=" + this.player_version_id);
			sb.Append("&chara_version_id=" + this.chara_version_id);
			sb.Append("&localize_version_id=" + this.localize_version_id);
			sb.Append("&sound_version_id=" + this.sound_version_id);
			sb.Append("&map_version_id=" + this.map_version_id);
			sb.Append("&app_version_id=" + EscapeURL(this.app_version_id));
			sb.Append("&api_version_id=" + this.api_version_id);
			sb.Append("&gacha_version_id=" + this.gacha_version_id);
			sb.Append("&os_version_id=" + this.os_version_id);

			return sb.ToString();
		}

		//　パック
		public virtual object[] Pack()
		{
			// The order must match Unpack exactly, because fields are matched by position only.
			List<object> retList = new List<object>();
			retList.Add(this.talrora_debug);
			retList.Add(this.player_id);
			retList.Add(this.item_version_id);
			retList.Add(this.player_version_id);
			retList.Add(this.chara_version_id);
			retList.Add(this.localize_version_id);
			retList.Add(this.sound_version_id);
			retList.Add(this.map_version_id);
			retList.Add(this.app_version_id);
			retList.Add(this.api_version_id);
			retList.Add(this.gacha_version_id);
			retList.Add(this.os_version_id);
			return retList.ToArray();
		}

		//　アンパック
		public virtual void Unpack(object[] obj, ref int __count)
		{
			// __count is shared by reference, so a subclass's Unpack continues reading from where
			// this method stops.
			this.talrora_debug = Convert.ToInt32(obj[__count++]);
			this.player_id = Convert.ToUInt32(obj[__count++]);
			this.item_version_id = Convert.ToUInt32(obj[__count++]);
			this.player_version_id = Convert.ToUInt32(obj[__count++]);
			this.chara_version_id = Convert.ToUInt32(obj[__count++]);
			this.localize_version_id = Convert.ToUInt32(obj[__count++]);
			this.sound_version_id = Convert.ToUInt32(obj[__count++]);
			this.map_version_id = Convert.ToUInt32(obj[__count++]);
			// A byte array is decoded as UTF-8. Any other value gives an empty string, and the
			// index still advances so that later fields stay aligned.
			if (obj[__count] is Byte[])
			{
				this.app_version_id = Encoding.UTF8.GetString(obj[__count++] as Byte[]);
			}
			else
			{
				this.app_version_id = string.Empty;
				__count++;
			}
			this.api_version_id = Convert.ToUInt32(obj[__count++]);
			this.gacha_version_id = Convert.ToUInt32(obj[__count++]);
			this.os_version_id = Convert.ToUInt32(obj[__count++]);
		}

		// コマンド名の選択
		public virtual string ApiName
		{
			get
			{
				return string.Empty;
			}
		}
		
		//　同期処理
		public virtual bool IsSync
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// This value is static, so all requests share it. Connect copies it into player_id each
        /// time.
        /// </summary>
        public static uint CurrentPlayerID { get; set; }
		
		// プロパティ
		public bool IsRetry { get; set; }
		/// <summary>
		/// Connect sets this to true, and it goes back to false only just before the callback is
		/// invoked.
		/// </summary>
		public bool IsConnecting { get; private set; }
		public bool IsError { get; private set; }

		public TalroraNetCommand Command { get; private set; }
		public TalroraNetResponse Response { get; private set; }
		/// <summary>
		/// Entries here replace the default text from ServerResultCodeHelper in the error dialogs
		/// shown by DidLoad.
		/// </summary>
		public Dictionary<ServerResultCode, string> OverwriteErrorString { get; private set; }

		//　メンバー
		private Action<bool, TalroraNetResponse> didLoad = null;
		/// <summary>
		/// The callback and the priority are kept so that Retry can call Connect again with the
		/// same values.
		/// </summary>
		private int priority = 0;
		
		//　バリデータ
		protected bool IsValid_string(string str, bool bRequired)
		{
			// An optional string always passes; a required one fails on null or "".
			if (!bRequired)
			{
				// 任意値
				return true;
			}
			return (string.IsNullOrEmpty(str)) ? false : true;
		}
		
		/// <summary>
		/// bRequired is not used by any numeric validator. The bounds are inclusive, so the default
		/// ranges accept every value of the type.
		/// </summary>
		protected bool IsValid_sbyte(sbyte value, bool bRequired, sbyte min = -128, sbyte max = 127)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_byte(byte value, bool bRequired, byte min = 0, byte max = 255)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_char(char value, bool bRequired, char min = (char) 0x00, char max = (char) 0xffff)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_short(short value, bool bRequired, short min = -32768, short max = 32767)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_ushort(ushort value, bool bRequired, ushort min = 0, ushort max = 65535)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_int(int value, bool bRequired, int min = -2147483648, int max = 2147483647)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_uint(uint value, bool bRequired, uint min = 0, uint max = 4294967295)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_long(long value, bool bRequired, long min = -9223372036854775808, long max = 9223372036854775807)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		protected bool IsValid_ulong(ulong value, bool bRequired, ulong min = 0, ulong max = 18446744073709551615)
		{
			return (value >= min && value <= max) ? true : false;
		}

		protected bool IsValid_float (float value, bool bRequired, float min = -3.4028234663852886E+38F, float max = 3.4028234663852886E+38F)
		{
			return (value >= min && value <= max) ? true : false;
		}
		
		/// <summary>
		/// The stored callback is replaced with _didLoad even when that is null, so a callback set
		/// earlier with SetDelegate is lost. When a server is known, talrora_debug is forced to 0,
		/// player_id is taken from CurrentPlayerID, ConnectPreprocess runs, and the request is
		/// queued at the given priority.
		/// </summary>
		public void Connect (Action<bool, TalroraNetResponse> _didLoad = null, int _priority = 1000)
		{
			this.didLoad = _didLoad;
			this.priority = _priority;

			this.IsConnecting = true;
			this.IsError = false;

			// サーバ解析中は通信できない
			if (string.IsNullOrEmpty(TalroraApp.SharedInstance.VersionManager.GetApiServer()))
			{
				// With no API server, requests are halted. After OK, the callback gets (true,
				// null), the queue is saved then cleared, and the app goes to Scene_Boot.
				TalroraRequestManager.SharedInstance.StopRequest();
				
				// 通信エラー
				PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_000", () =>
				{
					this.IsConnecting = false;
					this.IsError = true;
					if (_didLoad != null)
					{
						_didLoad(true, null);
					}
					
					// 処理中の生キューを保存しておく(リトライは毎回、新しい生キューから取る)
					TalroraRequestManager.SharedInstance.SaveAsyncQueue();
					
					// 再読込を行うのでクリアしておく
					TalroraRequestManager.SharedInstance.ClearAsyncQueue();
					
					//アプリ再起動
					TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Boot");

				}, false);

				return;
			}
			
			// デバッグフラグ(0:本番 / 1:デバッグ)
			this.talrora_debug = 0;
			
			// IDを設定しておく
			this.player_id = CurrentPlayerID;

			// 事前処理
			this.ConnectPreprocess();
			
			// 接続実行(非同期処理)
			TalroraRequestManager.SharedInstance.EnqueueConnect(this, priority);
		}
		
		// 接続
		public void ConnectToServer (string host, Action<MCNetConnection> didLoad)
		{
			// The version fields are filled from the remote versions at send time, so any values
			// set earlier are overwritten. os_version_id is always sent as 0.
			this.item_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.item);
			this.player_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.player);
			this.chara_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.chara);
			this.localize_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.localize);
			this.sound_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.sound);
			this.map_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.map);
			this.api_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.api);
			this.gacha_version_id = (uint) TalroraApp.SharedInstance.VersionManager.GetRemoteVersion(VersionType.gacha);
			this.os_version_id = 0;

			// 端末のバージョン
			this.app_version_id = ClientVersion.CurrentVersion.ToString() + ClientVersion.iOSVersion.ToString();

			// This didLoad is the connection-callback parameter, not the stored result callback,
			// so on failure the caller receives a null connection.
			if (this.IsValid() == false)
			{
				this.IsConnecting = false;
				this.IsError = true;
				
				if (didLoad != null)
				{
					didLoad(null);
				}
				
				return;
			}
			// The URL is host + "/game/api/" + ApiName + ".php", for example
			// host/game/api/buy_gacha.php. The body is the UTF-8 bytes of the hashed form data.
			MCNetManager.SharedInstance.StartConnect(
				TalroraRequestManager.SharedInstance.NetTag(this.IsSync),
				DownloadDataType.NetCommand.GetNetPriority(),
				host + "/game/api/" + this.ApiName + ".php",
                Encoding.UTF8.GetBytes(ToPostDataWithHash()),
				DownloadDataType.NetCommand.ToString(),
				didLoad
			);
		}

		private string ToPostDataWithHash()
		{
			var postData = ToPostData();
			var concat = "&session_id=";
            // Before any cached login result exists, and for the login, none and maintenance
            // commands, the session part hashes as "&session_id=0".
            if (TalroraNetCache.SharedInstance.ResultBase == null ||
                this.Command == TalroraNetCommand.REQ_LOGIN_PLAYER_GID_UUID ||
                this.Command == TalroraNetCommand.REQ_NONE ||
                this.Command == TalroraNetCommand.REQ_LOGIN_PLAYER_UDID ||
                this.Command == TalroraNetCommand.REQ_GET_MAINTENANCE_GID_UUID)
			{
				concat += 0;
			}
			else
			{
				concat += TalroraNetCache.SharedInstance.ResultBase.NewSessionID;
			}
			// The lowercased body logged here is the text that goes into the hash.
			MCDebug.Log("To Hash=" + postData.ToLower());
            // The hash input is the lowercased body, then "&session_id=…", then a fixed key
            // string. The session ID is part of the hash but is not sent as its own field, and the
            // body itself is sent in its original case.
            var hashString = "&secret_key=" + ToMD5HashString((postData.ToLower() + concat + "YOUR_SECRET_KEY"));
            return postData + hashString;
		}
		
		private string ToMD5HashString(string source)
		{
			// MD5 gives 16 bytes, which become a 32-character lowercase hex string.
			MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
			
			byte[] hashValues = md5CSP.ComputeHash(Encoding.UTF8.GetBytes(source));
			
			StringBuilder sb = new StringBuilder();
			
			for (int i = 0; i < hashValues.Length; i++)
			{
				// "x2" gives two lowercase hex digits per byte, for example 10 becomes "0a".
				sb.Append(hashValues[i].ToString("x2"));
			}
			
			return sb.ToString();
		}
		
		public void DidLoad (MCNetConnection con, Action finishProc)
		{
			// The close-time check is skipped while Scene_Loading is active.
			if (UnityEngine.Application.loadedLevelName != "Scene_Loading")
			{
				// When the check passes, the request reports an error and the queue is saved,
				// cleared and locked against saving. Input is disabled, and after a 0.5-second
				// fade the app goes to Scene_Title.
				if (AppCloseCheck())
				{
					this.IsError = true;
					this.IsConnecting = false;
					if (didLoad != null)
					{
						didLoad(this.IsError, null);
					}
					
					finishProc();
					
					//リクエストマネージャを待機状態にする
					TalroraRequestManager.SharedInstance.SaveAsyncQueue();
					TalroraRequestManager.SharedInstance.ClearAsyncQueue();
					//再接続してもキューに入らないように。（リトライもない）
					TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;

					UICamera.allowInput = false;

					//フェードアウトして、タイトルに戻る
					Fade.SharedInstance.Out(0.5f, ()=>
					                             {
						TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
					});
				}
			}

			// 通信エラー
			if (con == null || con.IsError || con.ResponseData == null || con.ResponseData.Length <= 0)
			{
				// A null connection, a transport error or an empty body all count as a network
				// error.
				this.IsError = true;

				// 通信結果通知
				if (this.IsSync)
				{
					// A sync request with IsRetry set shows the resend prompt instead of the error
					// dialog. finishProc is then handled by Retry.
					if (IsRetry)
					{
						Retry(finishProc);
						return;
					}
					
					// Further requests are halted until the user confirms the dialog.
					TalroraRequestManager.SharedInstance.StopRequest();
					
					// 通信エラー
					PopUpWindowFactory.CreateOkLocalize("CONNECTION_ERROR_000", () =>
					{
						this.IsConnecting = false;
						
						// 通信結果を通知する
						if(didLoad != null) {
							didLoad(this.IsError, null);
						}
						
						finishProc();
						
						// On the loading screen only the notification happens, and the queue and
						// scene are left as they are.
						if( UnityEngine.Application.loadedLevelName == "Scene_Loading" ) {
							// ローディング画面中
							return;
						}
						
						// 処理中の生キューを保存しておく(リトライは毎回、新しい生キューから取る)
						TalroraRequestManager.SharedInstance.SaveAsyncQueue();
						
						// 再読込を行うのでクリアしておく
						TalroraRequestManager.SharedInstance.ClearAsyncQueue();
						//再接続してもキューに入らないように。（リトライもない）
						TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;
						
						UICamera.allowInput = false;
						
						//フェードアウトして、タイトルに戻る
						Fade.SharedInstance.Out(0.5f, ()=>
						                             {
							TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
						});
						
					}, false);
				}
				else
				{
					this.IsConnecting = false;
					
					// 通信結果を通知する
					if (didLoad != null)
					{
						didLoad(this.IsError, null);
					}
					
					finishProc();
				}
				
				return;
			}

			//　ここから実際の解析です。

			//　レスポンス作成
			this.Response = new TalroraNetResponse(this.Command, con.ResponseData);

			// 結果名を出力しちゃう
			MCDebug.Log("Result String=" + ServerResultCodeHelper.ToDebugString(this.Response.ResultCode));

			// 強制エラースルーフラグ
			if (TalroraRequestManager.SharedInstance.IsForceIgnoreServerError)
			{
				// When the manager forces errors to be ignored, the result code is not checked and
				// the response goes straight to the callback.
				this.IsConnecting = false;
				
				// 通信結果を通知する
				if (didLoad != null)
				{
					didLoad(this.IsError, this.Response);
				}
				// 通信完了時の処理を終了します。
				finishProc();
				
				return;
			}
			
			// Codes on the ignore list never reach the dialog switch.
			bool checkResult = this.IsIgnoreResult(this.Response.ResultCode);
			// A result is a failure when every bit of the FAILURE mask is set in it. For a mask of
			// 0x10, a result of 0x13 gives 0x13 & 0x10 = 0x10, which equals the mask, so it is a
			// failure.
			var check = ServerResultCodeHelper.ToHexCode(ServerResultCode.FAILURE);

			//　リザルトチェック
			if (checkResult == false && check == (check & this.Response.ResultBase.ResultCode))
			{
				// The failure code is mapped to a ServerDefine value that chooses which dialog to
				// show and where to go afterwards.
				ServerDefine errorCodeStatus = ServerResultCodeHelper.ToType(this.Response.ResultCode);
				
				this.IsError = true;
				switch (errorCodeStatus)
				{
				// PLAYER_INVALID_ID
				case ServerDefine.PLAYER_INVALID_ID:
					
					// After OK, the queue is saved, cleared and locked. If a store URL exists, it
					// is opened, the app quits, and then a move to Scene_Boot is requested.
					TalroraRequestManager.SharedInstance.StopRequest();
					
					// 再起動してくださいダイアログ
					PopUpWindowFactory.CreateOk(this.GetErrorString(this.Response.ResultCode), () =>
					{
						this.IsConnecting = false;
						
						// 通信結果を通知する
						if (didLoad != null)
						{
							didLoad(this.IsError, this.Response);
						}
						// 通信完了時の処理を終了します。
						finishProc();
						
						// リクエストキュー削除
						TalroraRequestManager.SharedInstance.SaveAsyncQueue();
						TalroraRequestManager.SharedInstance.ClearAsyncQueue();
						TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;
						
						// ストアに戻る
						string storeUrl = TalroraApp.SharedInstance.VersionManager.GetStore();
						if (storeUrl != null)
						{
							UnityEngine.Application.OpenURL(storeUrl);
							UnityEngine.Application.Quit();
							TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Boot");
							
						}
					});
					
				break;
				
				// OBJECT_STATUS_BUILDING
				// OBJECT_STATUS_GROW
				// UNLOCK_TYPE_PRETTY_3
				case ServerDefine.OBJECT_STATUS_BUILDING:
				case ServerDefine.OBJECT_STATUS_GROW:
				case ServerDefine.UNLOCK_TYPE_PRETTY_3:
					
					// These codes clear the queue without saving it first, so pending requests are
					// dropped.
					TalroraRequestManager.SharedInstance.StopRequest();
					
					// 再起動してくださいダイアログ
					PopUpWindowFactory.CreateOk(this.GetErrorString(this.Response.ResultCode), () =>
					{
						this.IsConnecting = false;
						
						// 通信結果を通知する
						if (didLoad != null)
						{
							didLoad(this.IsError, this.Response);
						}
						// 通信完了時の処理を終了します。
						finishProc();
						
						// 処理中の生キューを削除しておく
						TalroraRequestManager.SharedInstance.ClearAsyncQueue();
						
						// OBJECT_STATUS_BUILDING returns to Scene_Boot; GROW and PRETTY_3 return
						// to Scene_Title.
						TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;
						// アプリに戻る
						string nextScene = (errorCodeStatus == ServerDefine.OBJECT_STATUS_BUILDING) ? "Scene_Boot" : "Scene_Title";
						
						//フェードアウト
						UICamera.allowInput = false;
						Fade.SharedInstance.Out(0.5f, ()=>
						                             {
							TalroraApp.SharedInstance.SceneManager.GoToScene(nextScene);
						});
						
					});
					
					break;
					
				// UNLOCK_TYPE_PRETTY_2
				case ServerDefine.UNLOCK_TYPE_PRETTY_2:
					// The queue is saved, cleared and locked, then after a fade the app goes to
					// Scene_Boot.
					TalroraRequestManager.SharedInstance.StopRequest();
					
					// HOMEに戻るダイアログ
					PopUpWindowFactory.CreateOk(this.GetErrorString(this.Response.ResultCode), () =>
					{
						this.IsConnecting = false;
						
						// 通信結果を通知する
						if (didLoad != null)
						{
							didLoad(this.IsError, this.Response);
						}
						// 通信完了時の処理を終了します。
						finishProc();
						
						// リクエストキュー削除
						TalroraRequestManager.SharedInstance.SaveAsyncQueue();
						TalroraRequestManager.SharedInstance.ClearAsyncQueue();
						TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;

						UICamera.allowInput = false;
						
						//フェードアウトして、Bootに戻る
						Fade.SharedInstance.Out(0.5f, ()=>
                                                      {
							TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Boot");
						});
					});
					break;
					
				// OBJECT_STATUS_SET
				// ↑再チャレンジの設定。エラー表示のみ。
				case ServerDefine.OBJECT_STATUS_SET:
					// Only a dialog is shown. Requests are not stopped and the scene stays.
					PopUpWindowFactory.CreateOk(GetErrorString(this.Response.ResultCode), () =>
					                                                                      {
						IsConnecting = false;
						// 通信結果を通知する
						if (didLoad != null)
						{
							didLoad(this.IsError, this.Response);
						}
						// 通信完了時の処理を終了します。
						finishProc();
					});
					break;

				// UNLOCK_TYPE_PRETTY_5
				case ServerDefine.UNLOCK_TYPE_PRETTY_5:
					// No dialog is shown; the caller gets the response with IsError set and
					// handles it.
					this.IsConnecting = false;
					
					// 通信結果を通知する
					if (didLoad != null)
					{
						didLoad(this.IsError, this.Response);
					}
					// 通信完了時の処理を終了します。
					finishProc();
					break;
				}
			}
			else
			{
				// This covers success and ignored codes. IsError stays false after success because
				// Connect reset it.
				if (checkResult == true)
				{
					this.IsError = true;
				}

				this.IsConnecting = false;
				
				// 通信結果を通知する
				if (didLoad != null)
				{
					didLoad(this.IsError, this.Response);
				}
				// 通信完了時の処理を終了します。
				finishProc();
			}
		}
		
		/// <summary>
		/// 再送してよいかのダイアログを表示させます。
		/// </summary>
		/// <param name="finishProc">完了関数.</param>
		private void Retry(Action finishProc)
		{
			// Yes calls Connect again, which queues a new attempt, then ends this one with
			// finishProc. No asks for confirmation before cancelling.
			PopUpWindowFactory.CreateYesNoLocalize("CONNECTION_ERROR_019", () =>
			{
				// リトライ。
				Connect(didLoad, this.priority);
				finishProc();
				
			}, () =>
			{
				// やっぱやめて。
				RetryCancelConfirm(finishProc);
			});
		}
		
		/// <summary>
		/// 再送をキャンセルするかのダイアログを表示させます。
		/// </summary>
		/// <param name="finishProc">完了関数.</param>
		private void RetryCancelConfirm(Action finishProc)
		{
			// Yes cancels: the caller gets (IsError, null) and, outside Scene_Loading, the app
			// returns to Scene_Title. No goes back to the resend prompt, so the two dialogs
			// alternate until the user retries or cancels.
			PopUpWindowFactory.CreateYesNoLocalize("CONNECTION_ERROR_020", () =>
			{
				//キャンセルする
				this.IsConnecting = false;

				// 通信結果を通知する
				if (didLoad != null)
				{
					didLoad(this.IsError, null);
				}
				
				finishProc();
				
				if( UnityEngine.Application.loadedLevelName == "Scene_Loading" ) {
					return;
				}
				// 処理中の生キューを保存しておく(リトライは毎回、新しい生キューから取る)
				TalroraRequestManager.SharedInstance.SaveAsyncQueue();
				
				// 再読込を行うのでクリアしておく
				TalroraRequestManager.SharedInstance.ClearAsyncQueue();
				//再接続してもキューに入らないように。（リトライもない）
				TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;

				UICamera.allowInput = false;
				
				//フェードアウトして、タイトルに戻る
				Fade.SharedInstance.Out(0.5f, ()=>
				                             {
					TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
				});

			}, () =>
			{
				// やっぱやめて。
				Retry(finishProc);
			});
		}
		/// <summary>
		/// リクエストの名前呼び出しです。
		/// </summary>
		/// <param name="cmd">コマンド.</param>
		public void SetCommand(TalroraNetCommand cmd)
		{
			// The command decides which session ID goes into the hash and how the response is
			// parsed.
			this.Command = cmd;
		}
		
		/// <summary>
		/// 各コマンドのレスポンスの呼び出し。
		/// </summary>
		/// <param name="del">Del.</param>
		public void SetDelegate (Action<bool, TalroraNetResponse> del)
		{
			// Connect overwrites this callback, so it only lasts if it is set after Connect.
			this.didLoad = del;
		}
		
		/// <summary>
		/// エラー文の取得。
		/// </summary>
		/// <returns>The error string.</returns>
		/// <param name="resultCode">Result code.</param>
		private String GetErrorString (ServerResultCode resultCode)
		{
			// A per-request override takes precedence over the shared error text.
			if (this.OverwriteErrorString.ContainsKey(resultCode))
			{
				return this.OverwriteErrorString[resultCode];
			}
			
			return ServerResultCodeHelper.ToErrorString(resultCode);
		}

		//　接続前処理
		protected virtual void ConnectPreprocess()
		{

		}

		/// <summary>
		/// Spaces become '+'. Letters, digits and '-', '.', '_' are kept. Every other UTF-8 byte
		/// becomes %xx in lowercase. Example: "1.2 é" becomes "1.2+%c3%a9".
		/// </summary>
		protected string EscapeURL(string str)
		{
	        StringBuilder sb = new StringBuilder();
	        foreach (byte b in Encoding.UTF8.GetBytes(str))
	        {
                if (b == ' ')
                {
                    sb.Append('+');
                } else if (
                        (b >= '0' && b <= '9') || // 0-9
                        (b >= 'A' && b <= 'Z') || // A-Z
                        (b >= 'a' && b <= 'z') || // a-z
                        b == '-' || b == '.' || b == '_'  // 記号
                ) {
                    sb.Append((char) b);
                } else {
                    sb.Append("%" + b.ToString("x2"));
                }
	        }
	        return sb.ToString();
		}

		// IgnoreResultに含まれているResult結果を返す
		private bool IsIgnoreResult(ServerResultCode res)
		{
			// This is a linear search over the small fixed list.
			foreach (ServerResultCode code in this.dialogIgnoreResults)
			{
				if (code == res)
				{
					return true;
				}
			}
			
			return false;
		}
		
		// お知らせ切って、で一定の時間経過してないか
		private bool AppCloseCheck()
		{
			// The current time is taken in seconds since the Unix epoch (UTC) and compared with a
			// threshold read from the localization table.
			DateTime unixTimeOrigin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			double now = (DateTime.UtcNow - unixTimeOrigin).TotalSeconds;
			
			double nowClose;
			// If the text does not parse, nowClose stays 0, so any current time exceeds it and the
			// method returns true.
			double.TryParse(Localization.instance.Get ("NOTIFICATION_006"), out nowClose);
			if (now > nowClose)
			{
				return true;
			}
			UnityEngine.Debug.LogError("Isn't close!");

			return false;
		}
	}
}
