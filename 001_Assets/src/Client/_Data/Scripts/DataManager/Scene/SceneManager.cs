/*
 * Keeps a stack of scene transitions on top of Unity's level loading, where each entry records the
 * scene that was left (sceneName) and the scene entered (nextSceneName). PushScene pushes the
 * loaded level before loading the new one, PopScene reloads the top entry's sceneName,
 * ReplaceScene retargets the top entry, and GoToScene clears the stack. Each of these overwrites
 * sceneOptions, the data handed to the next scene. PushSceneAdd instead hides the active objects
 * under the current scene's root object, and PopSceneSub reactivates them and destroys the added
 * scene's root without loading a level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldavelMC.Unity;

namespace Talrora
{
	/// <summary>
	/// シーン管理クラス
	/// </summary>
	public class SceneManager
	{
		/// <summary>
		/// シーン情報
		/// </summary>
		private class SceneInfo
		{
			public SceneInfo(string _sceneName, string _nextScene)
			{
				this.sceneName = _sceneName;
				this.nextSceneName = _nextScene;
			}
			public string sceneName { get; private set; }
			public string nextSceneName { get; private set; }
			
			/// <summary>
			/// Objects this entry deactivated; null until SaveActiveGameObject finds the scene
			/// root, and null again after they are restored.
			/// </summary>
			private List<GameObject> actives;
			
			/// <summary>
			/// Looks up the root GameObject named after the scene, recording nothing if none
			/// exists. GetComponentsInChildren covers the root and its active descendants, and each
			/// one active by itself is recorded and switched off, so objects that were already
			/// inactive stay inactive when restored.
			/// </summary>
			public void SaveActiveGameObject()
			{
				GameObject scene = GameObject.Find(sceneName);
				if (scene != null)
				{
					actives = new List<GameObject>();
					Transform[] trs = scene.GetComponentsInChildren<Transform>();
					foreach (Transform tr in trs)
					{
						if (tr.gameObject.activeSelf)
						{
							actives.Add(tr.gameObject);
							tr.gameObject.SetActive(false);
						}
					}
				}
			}
			
			/// <summary>
			/// Does nothing when no objects were recorded; clearing the list afterwards makes a
			/// second call do nothing.
			/// </summary>
			public void LoadActiveGameObject()
			{
				if (actives == null)
				{
					return;
				}
				foreach (GameObject go in actives)
				{
					go.SetActive(true);
				}
				this.actives = null;
			}
		}
		
		/// <summary>
		/// シーンスタック
		/// </summary>
		/// Pushはこのリストの末尾に追加、Popは末尾から削除
		private readonly List<SceneInfo> sceneStacks = new List<SceneInfo>();
	
		/// <summary>
		/// rootのシーンに遷移する
		/// </summary>
		/// <param name="sceneName">シーンの名前</param>
		/// <param name="options">引継ぎ情報</param>
		public void GoToScene(string sceneName, Hashtable options = null)
		{
			// rootにするわけなので、シーンスタックを全削除
			sceneStacks.Clear();
			
			// オプションをセット
			sceneOptions = options;
		
		    // シーン遷移
			UnityEngine.Application.LoadLevel(sceneName);
			
			// メモリ開放
			System.GC.Collect ();
		}
		
		/// <summary>
		/// 現在のシーンと置き換えるのシーンに遷移する
		/// </summary>
		/// <param name="sceneName">シーンの名前</param>
		/// <param name="options">引継ぎ情報</param>
		public void ReplaceScene(string sceneName, Hashtable options = null)
		{
			// オプションをセット
			sceneOptions = options;
			
			// 現在のシーン情報をシーンスタックからPopする
			SceneInfo currentScene = ListHelper.Pop<SceneInfo>(sceneStacks);
			
			// シーンPushする情報は削除したシーン情報を使うので生成
			SceneInfo pushScene = new SceneInfo(currentScene.sceneName, sceneName);
			
			// シーンスタックにシーンPush
			ListHelper.Push<SceneInfo>(sceneStacks, pushScene);
			
			// シーン遷移
			UnityEngine.Application.LoadLevel(sceneName);
			
			// メモリ開放
			System.GC.Collect ();
		}
		
		/// <summary>
		/// 現在のシーンをスタックに入れ、置き換えるシーンに遷移する
		/// </summary>
		/// <param name="sceneName">シーンの名前</param>
		/// <param name="options">引継ぎ情報</param>
		public void PushScene(string sceneName, Hashtable options = null)
		{
			// シーン情報作成
			SceneInfo pushScene = new SceneInfo(Application.loadedLevelName, sceneName);
			
			// シーンスタックにシーンPush
			ListHelper.Push<SceneInfo>(sceneStacks, pushScene);
			
			// オプションをセット
			sceneOptions = options;
			
			// シーン遷移
			UnityEngine.Application.LoadLevel(sceneName);
			
			// メモリ開放
			System.GC.Collect ();
		}
		
		/// <summary>
		/// シーンスタックから現在のシーンを削除し、後ろのシーンに戻る
		/// </summary>
		/// <param name="options">引継ぎ情報</param>
		public bool PopScene(Hashtable options = null)
		{
			// シーンスタックが空ならば何もしない
			if (sceneStacks.Count <= 0) {return false;}
			
			// シーンをPopしてPopシーンからシーン名を取得
			SceneInfo popScene = ListHelper.Pop<SceneInfo>(sceneStacks);
			
			// オプションをセット
			sceneOptions = options;
			
			// シーン遷移
			UnityEngine.Application.LoadLevel(popScene.sceneName);

			// メモリ開放
			System.GC.Collect ();
			
			return true;
		}
		
		/// <summary>
		/// シーンスタックを全てクリアし、一番後ろのシーンに遷移する
		/// </summary>
		/// <param name="options">引継ぎ情報</param>
		public bool GoToRoot(Hashtable options = null)
		{
			// Needs at least two entries. The loop empties the stack and keeps the bottom entry,
			// whose sceneName is the first scene pushed from; PushScene then loads that scene and
			// pushes one new entry. Example: stack [A→B, B→C] in scene C ends at A→B, loads A and
			// leaves [C→A].
			if (sceneStacks.Count <= 1) {return false;}
			
			SceneInfo pushSceneInfo = null;
			while(sceneStacks.Count > 0)
			{
				pushSceneInfo = ListHelper.Pop<SceneInfo>(sceneStacks);
			}
			
			PushScene(pushSceneInfo.sceneName, options);
			return true;
		}
		
		/// <summary>
		/// シーンを加算ロード
		/// </summary>
		/// <param name="sceneName"></param>
		public void AddScene(string sceneName)
		{
			// シーン遷移
			Application.LoadLevelAdditive(sceneName);
			
			// メモリ開放
			System.GC.Collect ();
		}
		
		/// <summary>
		/// 加算シーンを削除
		/// </summary>
		/// <param name="sceneName"></param>
		public void SubScene(string sceneName)
		{
			// シーン名の名前で取得
			GameObject subScene = GameObject.Find(sceneName);
			
			// 削除
			if (subScene != null)
			{
				// Destroys only the root object named sceneName; the stack is not touched.
				MonoBehaviour.Destroy(subScene);
			}
			// メモリ開放
			System.GC.Collect ();
		}
		
		/// <summary>
		/// 現在のシーンをスタックに入れ、シーンを加算ロードする
		/// </summary>
		/// <param name="sceneName">シーンの名前</param>
		/// <param name="options">引継ぎ情報</param>
		public void PushSceneAdd(string sceneName, Hashtable options = null)
		{
			// シーン情報作成
			SceneInfo pushScene = new SceneInfo(Application.loadedLevelName, sceneName);
			
			// シーンスタックにシーンPush
			ListHelper.Push<SceneInfo>(sceneStacks, pushScene);
			
			// オプションをセット
			sceneOptions = options;
			
			// シーン遷移
			Application.LoadLevelAdditive(sceneName);
			
			// 現在のシーンのActiveGameObjectを保存
			pushScene.SaveActiveGameObject();
			
			// メモリ開放
			System.GC.Collect ();
		}
		
		/// <summary>
		/// シーンスタックから現在のシーンを削除し、後ろのシーンに戻る
		/// </summary>
		public bool PopSceneSub()
		{
			// シーンスタックが空ならば何もしない
			if (sceneStacks.Count <= 0) {return false;}
			
			// シーンをPopしてPopシーンからシーン名を取得
			SceneInfo popScene = ListHelper.Pop<SceneInfo>(sceneStacks);
			
			// Restores the hidden objects of the scene underneath, then destroys the added scene's
			// root, found by the entry's nextSceneName; no level is loaded and sceneOptions is
			// left unchanged.
			popScene.LoadActiveGameObject();
			
			// シーン名の名前で取得
			GameObject subScene = GameObject.Find(popScene.nextSceneName);
			
			// 削除
			if (subScene != null)
			{
				MonoBehaviour.Destroy(subScene);
			}
			
			// メモリ開放
			System.GC.Collect ();
			
			return true;
		}
		
		/// <summary>
		/// 引継ぎオプション
		/// </summary>
		public Hashtable sceneOptions { get; private set; }
	}
}
