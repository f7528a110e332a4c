/*
 * Shows a one-button message dialog that covers the full screen. Init sets the text and clears
 * IsFinished. OnClickOk sets IsFinished and destroys the dialog unless IsDontDestroy is set, so
 * callers can watch IsFinished.
 */
using UnityEngine;

public class Match3_Main_Dialog : MonoBehaviour
{
  public UISysFontLabel labelMessage;

  #region Property
  /// <summary>
  /// 終了時に削除しないフラグ
  /// </summary>
  /// <value>true:終了時に削除しない</value>
  public bool IsDontDestroy { get; set; }
  /// <summary>
  /// 終了判定
  /// </summary>
  /// <value>true:終了済み</value>
  public bool IsFinished { get; private set; }
  #endregion

  #region MonoBehaiviour
  /// <summary>
  /// A subclass that overrides Awake must call the base method to keep the collider.
  /// </summary>
  protected virtual void Awake()
  {
    var col = this.gameObject.AddComponent<BoxCollider>();
    col.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0.0f);
  }
  #endregion

  public void Init(string msg)
  {
    this.IsFinished = false;

    if (this.labelMessage != null)
    {
      this.labelMessage.Text = msg;
    }
  }

  void OnClickOk()
  {
    // Repeated OK clicks after the first have no effect.
    if (IsFinished)
    {
      return;
    }
    this.IsFinished = true;

    if (!this.IsDontDestroy)
    {
      Destroy(this.gameObject);
    }
  }
}
