/*
 * Shows a vanished-piece counter against a target count. SetVanishedNum only stores the value, and
 * Update copies it to the label on the next frame in which it differs from what is shown. Once the
 * count reaches normaNum, the label switches to the over colour and the check mark appears. Awake
 * keeps the label's starting colour so that Init and Update can restore it.
 */
using UnityEngine;

public class Match3_Main_Box : MonoBehaviour
{
  public UILabel labelNorma;
  public UILabel labelVanished;
  public GameObject goCheckMark;

  int normaNum = 0;
  int current = 0;
  int num = 0;
  bool bUpdate = false;

  Color originalVanishedColor;
  Color overVanishedColor;

  private void Awake()
  {
    this.originalVanishedColor = this.labelVanished.color;
  }

  public void Init(int _normaNum, Color _overVanishedColor)
  {
    if (!this.gameObject.activeSelf)
      return;

    this.normaNum = _normaNum;
    this.overVanishedColor = _overVanishedColor;
    this.current = 0;
    this.num = 0;

    this.labelNorma.text = "/" + this.normaNum.ToString();
    this.labelVanished.color = this.originalVanishedColor;
    this.labelVanished.text = "0";
    this.goCheckMark.SetActive(false);
  }

  private void Update()
  {
    if (this.current != this.num)
    {
      bool isOver = (this.num >= this.normaNum);

      this.current = this.num;
      this.labelVanished.color = isOver ? this.overVanishedColor : this.originalVanishedColor;
      this.labelVanished.text = this.num.ToString();
      this.goCheckMark.SetActive(isOver);
    }
  }

  public void SetVanishedNum(uint _num)
  {
    // Values above 99 are shown as 99, so 150 becomes 99.
    this.num = Mathf.Clamp((int)_num, 0, 99);
  }

}
