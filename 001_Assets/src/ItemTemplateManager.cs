using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// The item-template bundle (VersionType.item): the master data, kept in the "item" directory.
	/// </summary>
	public class ItemTemplateManager : TemplateDataManager
	{
		public ItemTemplateManager() : base(VersionType.item, MCSystem.PermanentDirectoryPath + "/item")
		{
		}
	}
}
