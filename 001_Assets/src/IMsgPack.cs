using Talrora.Net.Cache;

namespace Talrora.Net
{
	/// <summary>
	/// A block of a server answer: Parse reads the block's array (obj[0] = class code for roc_* classes).
	/// </summary>
	public interface IMsgPack : TalroraNetCacheData
	{
		void Parse(object[] obj);
	}
}
