/*
 * Declares the get_puzzle_list request; it has no parameters, so validation, POST data and packing
 * come from ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
	/// <summary>
	/// パズルリストを取得する
	/// </summary>
	/// <description>
	/// パズルリストを取得する。
	/// </description>
	public class ReqGetPuzzleList : ReqApiBase
	{
		public ReqGetPuzzleList() : base() { }

		public override string ApiName { get { return "get_puzzle_list"; } }
		public override bool IsSync { get { return true; } }
	};
}
