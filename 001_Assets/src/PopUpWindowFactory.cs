/*
 * Builds modal popup windows from prefabs and wires up their button callbacks. Each public Create
 * method picks a prefab path; the Localize variants first look up the texts by key. A private
 * builder then loads that prefab, or an override set through the static properties, instantiates
 * it, keeps it across scene loads, fills the window component and wraps each callback. The shared
 * popUpCount goes up by one per window created and down by one inside each wrapped callback. Each
 * new window is offset in local z by three units for every window still counted.
 */
using UnityEngine;

namespace Talrora
{
    public static class PopUpWindowFactory
    {
        /// <summary>
        /// Counts windows created but not yet closed by a button; with two counted, the next window
        /// is placed at its prefab z + 6. Only the wrapped callbacks in this class decrement it.
        /// </summary>
        private static int popUpCount = 0;


        /// <summary>
        /// When set, every Ok-type builder uses this object instead of loading from its path,
        /// including the seed and harvest variants.
        /// </summary>
        public static GameObject OverrideOkPrefab
        {
            get;
            set;
        }

        /// <summary>
        /// When set, both the plain yes/no builder and the seed yes/no builder use this object
        /// instead of their paths.
        /// </summary>
        public static GameObject OverrideYesNoPrefab
        {
            get;
            set;
        }

        /// <summary>
        /// When set, Create2ButtonsEx uses this object instead of loading its path.
        /// </summary>
        public static GameObject Override2ButtonsPrefab
        {
            get;
            set;
        }


        /// <summary>
        /// Paths are relative to a Resources folder, as Resources.Load requires. bForceNormalFont
        /// makes the window clear its label's FontName in Start.
        /// </summary>
        public static PopUpWindowOk CreateOk(string message, System.Action didTapOkDelegate = null, bool bForceNormalFont = false)
        {
            return CreateOkEx("PopUp/Popup_Ok", message, didTapOkDelegate, bForceNormalFont);
        }

        public static PopUpWindowOk CreateOkLocalize(string key, System.Action didTapOkDelegate = null, bool bForceNormalFont = false)
        {
            // The key is resolved to text before building, so the window receives only the
            // finished message.
            string message = Localization.instance.Get( key );

            return CreateOk( message, didTapOkDelegate, bForceNormalFont );
        }

		/// <summary>
		/// No message is passed: CreateSeedOkEx never touches the label, so its text stays as the
		/// prefab has it.
		/// </summary>
		public static PopUpWindowOk CreateSeedOk(System.Action didTapOkDelegate, bool bForceNormalFont = false)
		{
			return CreateSeedOkEx("PopUp/Popup_Seed_Ok", didTapOkDelegate, bForceNormalFont);
		}
		
		public static PopUpWindowOk CreateSeedOkLocalize(string key, System.Action didTapOkDelegate, bool bForceNormalFont = false)
		{
			return CreateSeedOk( didTapOkDelegate, bForceNormalFont );
		}
		
		/// <summary>
		/// Reuses the seed builder; only the prefab path differs.
		/// </summary>
		public static PopUpWindowOk CreateHarvestOk(System.Action didTapOkDelegate, bool bForceNormalFont = false)
		{
			return CreateSeedOkEx("PopUp/Popup_Harvest_Ok", didTapOkDelegate, bForceNormalFont);
		}
		
		public static PopUpWindowOk CreateHarvestOkLocalize(string key, System.Action didTapOkDelegate, bool bForceNormalFont = false)
		{
			return CreateHarvestOk( didTapOkDelegate, bForceNormalFont );
		}
		
        public static PopUpWindowYesNo CreateYesNo(string message, System.Action didTapYesDelegate, System.Action didTapNoDelegate, bool bForceNormalFont = false)
        {
            return CreateYesNoEx("PopUp/Popup_YesNo", message, didTapYesDelegate, didTapNoDelegate, bForceNormalFont);
        }

        public static PopUpWindowYesNo CreateYesNoLocalize(string key, System.Action didTapYesDelegate, System.Action didTapNoDelegate, bool bForceNormalFont = false)
        {
            string message = Localization.instance.Get( key );

            return CreateYesNo( message, didTapYesDelegate, didTapNoDelegate, bForceNormalFont );
        }

		/// <summary>
		/// spriteName must name a sprite in the atlas that CreateYesNoSeedEx finds in the scene.
		/// </summary>
		public static PopUpWindowYesNo CreateYesNoSeed(string message, System.Action didTapYesDelegate, System.Action didTapNoDelegate, string spriteName, bool bForceNormalFont = false)
		{
			return CreateYesNoSeedEx("PopUp/Popup_Seed_YesNo", message, didTapYesDelegate, didTapNoDelegate, bForceNormalFont,spriteName );
		}
		
        public static PopUpWindow2Buttons Create2Buttons(string message, string no0ButtonText, System.Action didTapNo0Delegate, string no1ButtonText, System.Action didTapNo1Delegate, bool bForceNormalFont = false)
        {
            return Create2ButtonsEx("PopUp/Popup_2Buttons", message, no0ButtonText, didTapNo0Delegate, no1ButtonText, didTapNo1Delegate, bForceNormalFont);
        }

        public static PopUpWindow2Buttons Create2ButtonsLocalize(string key, string buttonkey0, System.Action didTapNo0Delegate, string buttonkey1, System.Action didTapNo1Delegate, bool bForceNormalFont = false)
        {
            // All three keys are resolved before the window is built; the button labels come from
            // buttonkey0 and buttonkey1.
            string message = Localization.instance.Get(key);
            string button0 = Localization.instance.Get(buttonkey0);
            string button1 = Localization.instance.Get(buttonkey1);

            return Create2Buttons( message, button0, didTapNo0Delegate, button1, didTapNo1Delegate, bForceNormalFont);
        }

        static PopUpWindowOk CreateOkEx(string prefabPath, string message, System.Action didTapOkDelegate, bool bForceNormalFont)
        {
            Object prefab;
            // Prefabを差し替え可能に
            if (OverrideOkPrefab != null)
            {
                prefab = (Object)OverrideOkPrefab;
            }
            else
            {
                // The loaded path must name a prefab carrying a PopUpWindowOk component, which the
                // steps below assume.
                prefab = Resources.Load(prefabPath);
            }

            GameObject popUpWindow = Object.Instantiate(prefab) as GameObject;

            // Example: with popUpCount at 1, a prefab at z = 0 is placed at z = 3. The count is
            // read before this window increments it.
            popUpWindow.transform.localPosition = new Vector3(popUpWindow.transform.localPosition.x, popUpWindow.transform.localPosition.y, popUpWindow.transform.localPosition.z + popUpCount * 3);

            // The window survives scene loads and is removed when its component destroys it after
            // a tap.
            Object.DontDestroyOnLoad(popUpWindow);

            PopUpWindowOk window = popUpWindow.GetComponent<PopUpWindowOk>();
            window.bForceNormalFont = bForceNormalFont;
            window.Message.Text = message;
			// Runs the caller's callback first, then releases this window's slot in popUpCount. A
			// null callback only releases the slot.
			window.DidTapButtonDelegate = delegate()
            {
                if (didTapOkDelegate != null)
                {
                    didTapOkDelegate();
                }
                popUpCount--;
            };
            
            // Incremented after setup, so this window's own offset used the count from before it
            // existed.
            popUpCount++;

            return window;
        }

        static PopUpWindowYesNo CreateYesNoEx(string prefabPath, string message, System.Action didTapYesDelegate, System.Action didTapNoDelegate, bool bForceNormalFont)
        {
            Object prefab;
            // Prefabを差し替え可能に
            if (OverrideYesNoPrefab != null)
            {
                prefab = (Object)OverrideYesNoPrefab;
            }
            else
            {
                prefab = Resources.Load(prefabPath);
            }

            GameObject popUpWindow = Object.Instantiate(prefab) as GameObject;

            popUpWindow.transform.localPosition = new Vector3(popUpWindow.transform.localPosition.x, popUpWindow.transform.localPosition.y, popUpWindow.transform.localPosition.z + popUpCount * 3);

            Object.DontDestroyOnLoad(popUpWindow);

            PopUpWindowYesNo window = popUpWindow.GetComponent<PopUpWindowYesNo>();
            window.bForceNormalFont = bForceNormalFont;
            window.Message.Text = message;
			// Each button gets its own wrapper that decrements. The window clears both button
			// handlers on either tap, so normally one wrapper runs per window and the count drops
			// by exactly one.
			window.DidTapYesButtonDelegate = delegate()
            {
                if (didTapYesDelegate != null)
                {
                    didTapYesDelegate();
                }
                popUpCount--;
            };
			window.DidTapNoButtonDelegate = delegate()
            {
                if (didTapNoDelegate != null)
                {
                    didTapNoDelegate();
                }
                popUpCount--;
            };

            popUpCount++;

            return window;
        }


        /// Popup_2Buttons
        static PopUpWindow2Buttons Create2ButtonsEx(string prefabPath, string message, string no0ButtonText, System.Action didTapNo0Delegate, string no1ButtonText, System.Action didTapNo1Delegate, bool bForceNormalFont)
        {
            // Same steps as the other builders, except that both button labels and both callbacks
            // are set separately.
            Object prefab;

            if (Override2ButtonsPrefab != null)
            {
                prefab = (Object)Override2ButtonsPrefab;

            }
            else
            {
                prefab = Resources.Load(prefabPath);
            }

            GameObject popUpWindow = Object.Instantiate(prefab) as GameObject;

            popUpWindow.transform.localPosition = new Vector3(popUpWindow.transform.localPosition.x, popUpWindow.transform.localPosition.y, popUpWindow.transform.localPosition.z + popUpCount * 3);

            Object.DontDestroyOnLoad(popUpWindow);

            PopUpWindow2Buttons window = popUpWindow.GetComponent<PopUpWindow2Buttons>();
            window.bForceNormalFont = bForceNormalFont;
            window.Message.Text = message;
            // The button labels are set independently of their callbacks, so a label can be
            // changed without affecting which delegate runs.
            window.No0ButtonLabel.Text = no0ButtonText;

            window.DidTapNo0ButtonDelegate = delegate()
            {
                if (didTapNo0Delegate != null)
                {
                    didTapNo0Delegate();
                }
                popUpCount--;
            };

            window.No1ButtonLabel.Text = no1ButtonText;
            window.DidTapNo1ButtonDelegate = delegate()
            {
                if (didTapNo1Delegate != null)
                {
                    didTapNo1Delegate();
                }
                popUpCount--;
            };
            popUpCount++;

            return window;
        }

		static PopUpWindowYesNo CreateYesNoSeedEx(string prefabPath, string message, System.Action didTapYesDelegate, System.Action didTapNoDelegate, bool bForceNormalFont , string spriteName)
        {
            Object prefab;
            // Prefabを差し替え可能に
            if (OverrideYesNoPrefab != null)
            {
                // This builder shares OverrideYesNoPrefab with the plain yes/no builder, so an
                // override replaces the seed prefab as well.
                prefab = (Object)OverrideYesNoPrefab;
            }
            else
            {
                prefab = Resources.Load(prefabPath);
            }

            GameObject popUpWindow = Object.Instantiate(prefab) as GameObject;

            popUpWindow.transform.localPosition = new Vector3(popUpWindow.transform.localPosition.x, popUpWindow.transform.localPosition.y, popUpWindow.transform.localPosition.z + popUpCount * 3);

            Object.DontDestroyOnLoad(popUpWindow);

            PopUpWindowYesNo window = popUpWindow.GetComponent<PopUpWindowYesNo>();
            window.bForceNormalFont = bForceNormalFont;
            window.Message.Text = message;
			// The sprite is switched to the named sprite inside an atlas object found by name in
			// the scene. That object must already exist when this runs.
			window.Sprite.spriteName = spriteName;
			window.Sprite.atlas = GameObject.Find("Thm_Gardening_Atlas(Clone)").GetComponent<UIAtlas>();
			// MakePixelPerfect resizes the sprite to its native size. The resulting scale is
			// captured, then handed to FixScale after the thumbnail fix, so these calls must stay
			// in this order.
			window.Sprite.MakePixelPerfect();
			var tm = window.Sprite.transform.localScale;
			GameObjectUtil.FixThumbnailAtlasScale(window.Sprite.transform);
			GameObjectUtil.FixScale(tm,window.Sprite.transform);
            window.DidTapYesButtonDelegate = delegate()
            {
                if (didTapYesDelegate != null)
                {
                    didTapYesDelegate();
                }
                popUpCount--;
            };
            window.DidTapNoButtonDelegate = delegate()
            {
                if (didTapNoDelegate != null)
                {
                    didTapNoDelegate();
                }
                popUpCount--;
            };
            
            // Counted like the other builders, so seed popups stack in z with all the other popup
            // kinds.
            popUpCount++;
            
            return window;
        }
		
		static PopUpWindowOk CreateSeedOkEx(string prefabPath, System.Action didTapOkDelegate, bool bForceNormalFont)
		{
			Object prefab;
			// Prefabを差し替え可能に
			if (OverrideOkPrefab != null)
			{
				prefab = (Object)OverrideOkPrefab;
			}
			else
			{
				prefab = Resources.Load(prefabPath);
			}
			
			GameObject popUpWindow = Object.Instantiate(prefab) as GameObject;
			
			popUpWindow.transform.localPosition = new Vector3(popUpWindow.transform.localPosition.x, popUpWindow.transform.localPosition.y, popUpWindow.transform.localPosition.z + popUpCount * 3);
			
			Object.DontDestroyOnLoad(popUpWindow);
			
			PopUpWindowOk window = popUpWindow.GetComponent<PopUpWindowOk>();
			window.bForceNormalFont = bForceNormalFont;
			// Decrements the same way as CreateOkEx, so seed and harvest popups release their slot
			// on tap.
			window.DidTapButtonDelegate = delegate()
			{
				if (didTapOkDelegate != null)
				{
					didTapOkDelegate();
				}
				popUpCount--;
			};
			
			popUpCount++;
			
			return window;
		}
    }
}
