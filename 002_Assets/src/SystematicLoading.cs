using UnityEngine;

namespace Talrora
{
	/// <summary>
	/// 通信中などに出す「Now Loading」表示 (全画面と、ミニ表示)
	/// </summary>
	public class SystematicLoading : MonoBehaviour
	{
		private static GameObject go;

		/// <summary>
		/// ミニ表示
		/// </summary>
		public static GameObject goMini;

		/// <summary>
		/// 全画面のローディングを出す (出ていれば何もしない)
		/// </summary>
		public static void Create()
		{
			if (go == null)
			{
				go = CreateObject("SystematicLoading");
			}
		}

		/// <summary>
		/// 全画面のローディングを消す
		/// </summary>
		public static void Destroy()
		{
			if (go != null)
			{
				Object.Destroy(go);
				go = null;
			}
		}

		/// <summary>
		/// ミニ表示を出す
		/// </summary>
		public static void CreateMini()
		{
			if (goMini == null)
			{
				goMini = CreateObject("SystematicLoadingMini");
			}
		}

		/// <summary>
		/// ミニ表示を消す
		/// </summary>
		public static void DestroyMini()
		{
			if (goMini != null)
			{
				Object.Destroy(goMini);
				goMini = null;
			}
		}

		/// <summary>
		/// ミニ表示の位置
		/// </summary>
		public static void SetMiniPosition(Vector3 position)
		{
			CreateMini();
			goMini.transform.localPosition = position;
		}

		private static GameObject CreateObject(string name)
		{
			GameObject obj = new GameObject(name);
			obj.AddComponent<SystematicLoading>();
			DontDestroyOnLoad(obj);
			return obj;
		}
	}
}
