/*
 * Takes the top nibble of a template id (0x123456 & 0xf00000 = 0x100000) as its category.
 */
using Talrora.Net;

namespace Talrora 
{
	public static class IdHelper
	{
		private static readonly int maskType = 0xf00000;
		private static readonly int maskSubType = 0x0f0000;

		public static ServerDefine Type (int template_id) {
			int type = template_id & maskType;
			
			switch ((ServerDefine)type) {
			case ServerDefine.OBJECT_OBJECT:
			case ServerDefine.QUEST_MAIN:
				// For these two categories the next nibble is kept too, giving a subtype.
				int type2 = template_id & (maskType | maskSubType); 
				return (ServerDefine)(type2);
			default:
				return (ServerDefine)type;
			}
		}
	}
}
