/*
 * Shows or hides the world selector based on the town's sizeup_flag bitmask, then enables or
 * disables each world entry. In the friend town scene it reads the town info cached from the
 * server instead of the player's own town data.
 */
using UnityEngine;
using Talrora;
using MeldavelMC.Unity;

public class SimpleWorldSelect : MonoBehaviour
{
    public SimpleWorldSelectItem[] items;

    public void Enable()
    {
        Talrora.Net.roc_town_info info;
        if (Application.loadedLevelName == "Scene_FriendTown")
        {
            info = Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(Talrora.Net.ServerClassCode.roc_town_info) as Talrora.Net.roc_town_info;
        }
        else
        {
            info = GameDataManager.TownInfo;
        }

        // A zero bitmask hides the whole selector and leaves every entry as it was.
        if (info.sizeup_flag == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        
        this.gameObject.SetActive(true);
        
        for (int i = 0; i < this.items.Length; ++i)
        {
            // Entry 0 and the current world are always shown. Any other entry i needs bit i-1, so
            // sizeup_flag 5 (binary 101) enables entries 1 and 3.
            if (i == 0 || Map.world == i || (info.sizeup_flag & (1 << (i - 1))) != 0)
            {
                this.items[i].Enable();
            }
            else
            {
                this.items[i].Disable();
            }
        }
    }
}
