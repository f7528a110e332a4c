/*
 * Drives one world button: its icon sprite, a gray look for the current world, and a notification
 * badge. When no notice is found at first, a coroutine polls the map object list until some object
 * of this world reports one.
 */
using System.Collections;
using UnityEngine;

public class SimpleWorldSelectItem : MonoBehaviour
{
    public int world;
    public UISprite badge;
    public UISprite icon;

    public void Enable ()
    {
        this.gameObject.SetActive(true);
        // World 3 gives "Cockpit_WorldIcon03", and the current world appends "_Gray" and leaves
        // the badge off.
        string spriteName = "Cockpit_WorldIcon" + world.ToString ("00");
        
        bool bOn = false;
        if (Map.world == this.world)
        {
            spriteName += "_Gray";
        }
        else if (Application.loadedLevelName != "Scene_FriendTown")
        {
            bOn = MapObjectPutList.IsNotify(this.world);
            // Stopping first keeps repeated Enable calls from stacking pollers. A new poller
            // starts only when no notice is found yet.
            this.StopCoroutine("UpdateBadge");
            if (!bOn)
            {
                this.StartCoroutine("UpdateBadge");
            }
        }
        this.icon.spriteName = spriteName;
        this.badge.enabled = bOn;
    }

    public void Disable ()
    {
        // The poller is stopped before hiding so it does not turn the badge on for a hidden entry.
        this.StopCoroutine("UpdateBadge");
        this.gameObject.SetActive(false);
    }

    void OnClickItem()
    {
        WorldSelect.OnSelectItem(this.world, true);
    }

    IEnumerator UpdateBadge()
    {
        while (true)
        {
            // Checks two indices per frame because it yields after each even index: with 5 items
            // it checks 0, then 1 and 2, then 3 and 4. It restarts the scan when done and yields
            // once on an empty list, so the loop cannot spin within one frame.
            int len = MapObjectPutList.items.Count;
            for (int i = 0; i < len; ++i)
            {
                if (MapObjectPutList.IsNotifyByIndex(this.world, i))
                {
                    this.badge.enabled = true;
                    yield break;
                }
                else if (i % 2 == 0)
                {
                    yield return null;
                }
            }
            if (len == 0)
            {
                yield return null;
            }
        }
    }
}
