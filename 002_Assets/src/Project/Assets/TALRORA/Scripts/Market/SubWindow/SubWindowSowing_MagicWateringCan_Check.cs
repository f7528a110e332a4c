/*
 * Toggles the magic watering can for sowing. It hides itself when the player has no ticket_piece
 * or when TutorialCompletion.PlayFlag() is true, and otherwise shows the count. Checkbox changes
 * are stored in IsUseMagicCan and forwarded to the window given by SetWindow.
 */
using MeldavelMC.Unity;
using UnityEngine;

public class SubWindowSowing_MagicWateringCan_Check : MonoBehaviour
{
	public UICheckbox checkbox;

	public UISysFontLabel labelMagRest;

	public UISysFontLabel labelMagRestNum;

	private SubWindowSowing subWindowSowing;

	public bool IsUseMagicCan { get; private set; }

	private void Start()
	{
		this.IsUseMagicCan = false;
		this.checkbox.isChecked = false;
		if (Talrora.GameDataManager.PlayerInfo.ticket_piece == 0u || TutorialCompletion.PlayFlag())
		{
			base.gameObject.SetActive(false);
			return;
		}
		this.labelMagRestNum.Text = Talrora.GameDataManager.PlayerInfo.ticket_piece.ToString();
		this.labelMagRest.Text = string.Format(Localization.instance.Get("GARDENING_008"), 30);
	}

	public void SetWindow(SubWindowSowing sws)
	{
		this.subWindowSowing = sws;
	}

	/// <summary>
	/// The forwarding is skipped when SetWindow has not been called, but the flag is still updated.
	/// </summary>
	private void OnActivateWateringCanCheck(bool bCheck)
	{
		MCDebug.Log("OnActivateWateringCanCheck(" + bCheck + ")");
		this.IsUseMagicCan = bCheck;
		if (this.subWindowSowing != null)
		{
			this.subWindowSowing.OnCheckMagicWateringCan(bCheck);
		}
	}
}
