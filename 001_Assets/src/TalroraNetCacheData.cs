namespace Talrora.Net.Cache
{
	/// <summary>
	/// What TalroraNetCache keeps per class code (a parsed answer block; cast it to its roc_* class).
	/// </summary>
	public interface TalroraNetCacheData
	{
	}
}
