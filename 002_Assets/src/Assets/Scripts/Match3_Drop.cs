/*
 * A single board piece whose State setter stops the coroutine named after the old state and starts
 * the one named after the new state, so Fall, Free, Move, Vanish and None each run as a same-named
 * coroutine. Callers give it a target cell through MoveTo, FallTo or ReadyFall, which cache the
 * cell's local position in pos; the running coroutine then animates transform.localPosition toward
 * it. Falling and Moving wait while the shared Match3_Main is paused or over, and report done at
 * once if it is gone. Scale effects all go through one named _Scaling coroutine, so a new effect
 * replaces a running one. Hint pulsing runs in _Hint and is cancelled by catching, releasing,
 * falling, moving or vanishing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Match3_Drop : MonoBehaviour
{
	public enum DropState
	{
		None = 0,
		Fall,
		Free,
		Move,
		Vanish,

		Max,
	}

	public enum DropKind
	{
		Drop0 = 0,
		Drop1,
		Drop2,
		Drop3,
		Drop4,
		Drop5,
		Max,
	}

	public enum HelperDrop
	{
		None = 0,
		TimeExtension,
		Shuffle,
		RandomErase,
		Special,
		Max
	}
	
	public Transform transRoot = null;
	public UISprite sprite = null;

	public DropKind Kind { get; private set; }
	public HelperDrop HelperKind { get; private set; }
	public bool IsTouchable { get; set; }
	public bool IsFinished { get; private set; }
	public bool IsCombo { get; set; }

	private DropState _state = DropState.None;
	/// <summary>
	/// Assigning the current state again does nothing, so a running state coroutine is not
	/// restarted.
	/// </summary>
	public DropState State
	{
		set
		{
			if(_state != value)
			{
				var oldState = _state;
				_state = value;
				ChangeState(oldState, _state);
			}
		}
		get { return _state; }
	}
	
	/// <summary>
	/// Three helper kinds count as helpers, Special is checked separately, and None is neither,
	/// which is how SetKind picks one of three sprite tables.
	/// </summary>
	public bool IsHelper { get { return HelperKind == HelperDrop.RandomErase || HelperKind == HelperDrop.Shuffle || HelperKind == HelperDrop.TimeExtension; } }
	public bool IsSpecial { get { return HelperKind == HelperDrop.Special; } }

	private int x;
	private int y;
	private int dst_x;
	private int dst_y;
	public int X { get { return x; } }
	public int Y { get { return y; } }

	private bool bHintScaling = false;
	private int vanishedCombo = 0;

	private readonly string[] normalSpriteNames = { "01_Red", "02_Orange", "03_Yellow", "04_Green", "05_Blue", "06_Purple" };
	private readonly string[] specialSpriteNames = { "01_SP", "02_SP", "03_SP", "04_SP", "05_SP", "06_SP" };
	/// <summary>
	/// Indexed by (int)HelperKind in enum order; SetKind reads it only when IsHelper is true, so
	/// only indices 1 to 3 are used.
	/// </summary>
	private readonly string[] helperSpriteNames = { string.Empty, "07_Timer", "08_Shuffle", "09_Vanish", string.Empty };
	private Vector2 pos = Vector2.zero;

	/// <summary>
	/// Cell size is the 560-unit board divided by the cell count; for example, a GridWidth of 8
	/// gives cells 70 units wide.
	/// </summary>
	public static readonly float Width = (560f / Match3.Define.GridWidth);
	public static readonly float Height = (560f / Match3.Define.GridHeight);

	/// <summary>
	/// Starts the drop hidden, one full grid height above its cell, so that the first Fall drops it
	/// into view. For example, row 2 with a GridHeight of 8 is placed at row -6, which is above the
	/// board.
	/// </summary>
	public void Init(int _x, int _y)
	{
		var scale = Vector3.one;
		scale.x = 8f / Match3.Define.GridWidth;
		scale.y = 8f / Match3.Define.GridHeight;
		transRoot.localScale = scale;

		SetPos(_x, _y);

		IsTouchable = false;
		IsFinished = false;
		IsCombo = true;
		Kind = DropKind.Drop0;
		HelperKind = HelperDrop.None;
		
		transform.localScale = Vector3.one;
		transform.localPosition = GetPos(x, y - Match3.Define.GridHeight);
		sprite.enabled = false;
	}

	/// <summary>
	/// Moves only the visible position and leaves the target cell unchanged, so the next Fall
	/// starts from this height.
	/// </summary>
	public void SetInitY(int _y)
	{
		transform.localPosition = GetPos(X, _y);
	}

	void Awake()
	{
		var panel = GetComponent<UIPanel>();
		if(panel != null)
		{
			Destroy(panel);
		}
	}

	public void SetKind(DropKind kind, HelperDrop helper = HelperDrop.None)
	{
		Kind = kind;
		HelperKind = helper;

		if(IsHelper)
		{
			sprite.spriteName = helperSpriteNames[(int)HelperKind];
		}
		else if(IsSpecial)
		{
			sprite.spriteName = specialSpriteNames[(int)Kind];
		}
		else
		{
			sprite.spriteName = normalSpriteNames[(int)Kind];
		}
	}

	/// <summary>
	/// While held, the drop sits one unit in front (z -6), grows to 1.2 and takes no touches;
	/// Release undoes all three.
	/// </summary>
	public void Catch()
	{
		SetZ(-1);
		bHintScaling = false;
		StopCoroutine("_Hint");
		Scaling(1.2f, 0.1f);
		IsTouchable = false;
	}

	public void Release()
	{
		SetZ(0);
		bHintScaling = false;
		StopCoroutine("_Hint");
		Scaling(1.0f, 0.1f);
		IsTouchable = true;
	}

	public void MoveTo(int _x, int _y)
	{
		IsTouchable = false;
		SetPos(_x, _y);
		State = DropState.Move;
	}

	public void FallTo(int _y)
	{
		IsTouchable = false;
		SetPos(x, _y);
		State = DropState.Fall;
	}

	/// <summary>
	/// Changes only the target row. A drop in Free sees its y differ from pos.y on the next frame
	/// and switches itself to Fall.
	/// </summary>
	public void ReadyFall(int _y)
	{
		IsTouchable = false;
		SetPos(x, _y);
	}

	/// <summary>
	/// The combo count is stored for the Vanish coroutine, which passes it to the vanish effect.
	/// </summary>
	public void VanishTo(int combo)
	{
		vanishedCombo = combo;
		IsTouchable = false;
		State = DropState.Vanish;
	}

	public void HintProc()
	{
		StopCoroutine("_Hint");
		StartCoroutine("_Hint");
	}

	/// <summary>
	/// Runs seven pulses, each scaling to 1.2 and back over 0.35 s per step, so about 4.9 s in all.
	/// bHintScaling tells StopHint whether the scale needs restoring.
	/// </summary>
	IEnumerator _Hint()
	{
		bHintScaling = true;
		StopCoroutine("_Scaling");
		for(int i = 0; i < 7; ++ i)
		{
			yield return StartCoroutine("_Scaling", new float[] { 1.2f, 0.35f });
			yield return StartCoroutine("_Scaling", new float[] { 1.0f, 0.35f });
		}
		bHintScaling = false;
	}

	public void StopHint()
	{
		if (bHintScaling == false)
		{
			return;
		}
		bHintScaling = false;
		StopCoroutine("_Hint");
		Scaling(1f, 0.1f);
	}

	/// <summary>
	/// Coroutines are started by name, so each state's behaviour is the IEnumerator method whose
	/// name matches the enum member.
	/// </summary>
	private void ChangeState(DropState oldState, DropState newState)
	{
		StopCoroutine(oldState.ToString());
		StartCoroutine(newState.ToString());
	}

	IEnumerator None()
	{
		yield break;
	}

	/// <summary>
	/// Shows the sprite and drops from the current y toward pos.y. It waits one extra frame after
	/// landing before becoming Free.
	/// </summary>
	IEnumerator Fall()
	{
		bHintScaling = false;
		StopCoroutine("_Hint");
		IsTouchable = false;
		sprite.enabled = true;
		var st_time = Time.time;
		var st_y = transform.localPosition.y;

		while (Falling(pos.y, ref st_time, st_y) == false)
		{
			yield return null;
		}

		yield return null;
		State = DropState.Free;
	}

	/// <summary>
	/// Keeps the drop touchable while it rests. If the visible y no longer matches the target, it
	/// falls again.
	/// </summary>
	IEnumerator Free()
	{
		SetZ(0);
		IsTouchable = true;

		while (State == DropState.Free)
		{
			if (transform.localPosition.y != pos.y)
			{
				IsTouchable = false;
				State = DropState.Fall;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Slides linearly to the target over 0.1 s and ends in None rather than Free, so IsTouchable
	/// stays false after the move.
	/// </summary>
	IEnumerator Move()
	{
		bHintScaling = false;
		StopCoroutine("_Hint");
		Scaling(1f, 0.5f);
		var st_time = Time.time;
		var st_pos = transform.localPosition;

		while (Moving(pos, st_time, 0.1f, st_pos) == false)
		{
			yield return null;
		}

		SetZ(0);
		State = DropState.None;
	}

	/// <summary>
	/// Pops to 1.1 and back over 0.1 s each, then shrinks to 0. Because the shrink is not awaited,
	/// the 0.25 s wait covers it before IsFinished is set.
	/// </summary>
	IEnumerator Vanish()
	{
		if (Match3_Main_DropController.SharedInstance != null)
		{
			Match3_Main_DropController.SharedInstance.PlayVniashEffect(transform.localPosition, vanishedCombo);
		}

		IsTouchable = false;
		bHintScaling = false;
		StopCoroutine("_Hint");
		StopCoroutine("_Scaling");
		yield return StartCoroutine("_Scaling", new float[] { 1.1f, 0.1f });
		yield return StartCoroutine("_Scaling", new float[] { 1.0f, 0.1f });
		Scaling(0, 0.1f);
		yield return new WaitForSeconds(0.25f);
		IsFinished = true;
	}

#pragma warning disable 0168
	IEnumerator WaitFinish(float time)
	{
		yield return new WaitForSeconds(time);
		IsFinished = true;
	}

	/// <summary>
	/// Moves the drop under the vanish layer and carries it to the UI box matching its Kind over
	/// the given time. Sin of the time fraction times 180° lifts the path by up to 128 units at the
	/// halfway point.
	/// </summary>
	IEnumerator MoveVanish(float time)
	{
		float nowTime = 0;
		var ctl = Match3_Main_DropController.SharedInstance;
		if(ctl == null || ctl.transVanish == null)
		{
			yield break;
		}
		var go = Match3_Main.SharedInstance.GetBoxGo((int)Kind);
		if(go == null)
		{
			yield break;
		}
		transform.parent = ctl.transVanish.transform;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		sprite.CheckParent();
		var dst = ctl.transVanish.InverseTransformPoint(go.transform.position);
		var sub = transform.localPosition - dst;
		while (nowTime < time)
		{
			if (Match3_Main.SharedInstance == null)
			{
				yield break;
			}
			if(Match3_Main.SharedInstance.IsPause)
			{
				yield return null;
				continue;
			}
			
			var pos = dst + sub * (1f - nowTime / time);
			pos.y += Mathf.Sin(nowTime / time * Mathf.Deg2Rad * 180f) * 128f;
			pos.z = transform.localPosition.z;
			transform.localPosition = pos;
			yield return null;
			nowTime += Time.deltaTime;
		}

		transform.localPosition = dst;
	}
#pragma warning restore 0168

	void Scaling(float dst, float time)
	{
		StopCoroutine("_Scaling");
		StartCoroutine("_Scaling", new float[] { dst, time });
	}

	/// <summary>
	/// param holds the target scale and the duration. X and y are interpolated from the current x
	/// scale, and no time passes while paused. The scale is set exactly to the target at the end,
	/// so frame drift never leaves it short.
	/// </summary>
	IEnumerator _Scaling(float[] param)
	{
		var dst = param[0];
		var time = param[1];
		var sca = transform.localScale;
		var src = sca.x;
		var nowTime = 0f;
		while (nowTime < time)
		{
			if (Match3_Main.SharedInstance == null)
			{
				yield break;
			}
			if(Match3_Main.SharedInstance.IsPause)
			{
				yield return null;
				continue;
			}
			
			yield return null;
			sca.x = sca.y = (dst - src) * nowTime / time + src;
			transform.localScale = sca;
			nowTime += Time.deltaTime;
		}

		sca.x = sca.y = dst;
		transform.localScale = sca;
		yield break;
	}

	/// <summary>
	/// st_time is passed by ref so that paused frames push the start time forward and the drop does
	/// not jump on resume. It falls at 1024 units/s, but never below one cell above the drop in the
	/// row beneath unless that drop is vanishing. For example, with a lower drop at y -105 and a
	/// Height of 70, this drop stops at -35.
	/// </summary>
	bool Falling(float dst_y, ref float st_time, float st_y)
	{
		if (Match3_Main.SharedInstance == null)
		{
			return true;
		}
		if (Match3_Main.SharedInstance.IsPause || Match3_Main.SharedInstance.IsGameOver)
		{
			st_time += Time.deltaTime;
			return false;
		}
		
		var isFinished = false;
		var pos = transform.localPosition;
		var nowTime = Time.time - st_time;
		pos.y = st_y - nowTime * 1024f;
		
		var ctl = Match3_Main_DropController.SharedInstance;
		if(ctl != null)
		{
			var drop = ctl.GetDrop(X, Y + 1);
			if(drop != null && drop.State != DropState.Vanish)
			{
				if(pos.y < drop.transform.localPosition.y + Height)
				{
					pos.y = drop.transform.localPosition.y + Height;
				}
			}
		}

		if (pos.y <= dst_y)
		{
			pos.y = dst_y;
			isFinished = true;
		}
		
		transform.localPosition = pos;

		return isFinished;
	}

	/// <summary>
	/// The elapsed time fraction is clamped to 0..1 and both axes are interpolated linearly; the
	/// method returns true once the fraction reaches 1.
	/// </summary>
	bool Moving(Vector2 dst, float st_time, float time, Vector3 st_pos)
	{
		if (Match3_Main.SharedInstance == null)
		{
			return true;
		}
		if (Match3_Main.SharedInstance.IsPause || Match3_Main.SharedInstance.IsGameOver)
		{
			return false;
		}
		
		var nowTime = (Time.time - st_time) / time;
		nowTime = Mathf.Clamp01(nowTime);

		var pos = transform.localPosition;
		pos.x = (dst.x - st_pos.x) * nowTime + st_pos.x;
		pos.y = (dst.y - st_pos.y) * nowTime + st_pos.y;
		transform.localPosition = pos;
		return nowTime >= 1f;
	}

	/// <summary>
	/// Renames the GameObject after its cell, so the hierarchy shows the grid position.
	/// </summary>
	void SetPos(int _x, int _y)
	{
		x = _x;
		y = _y;
		pos = GetPos(x ,y);
		name = "Drop x=" + x + " y=" + y;
	}

	/// <summary>
	/// Returns the cell centre: x grows to the right, rows grow downward as negative y, and the
	/// base depth is -5. For example, with a Width and Height of 70, cell (0,0) maps to (35, -35,
	/// -5).
	/// </summary>
	Vector3 GetPos(int x, int y)
	{
		return new Vector3(x * Width + Width * 0.5f, -y * Height - Height * 0.5f, -5f);
	}

	/// <summary>
	/// z is an offset from the base depth -5, so SetZ(0) restores the resting depth.
	/// </summary>
	void SetZ(float z)
	{
		var vec = transform.localPosition;
		vec.z = -5f + z;
		transform.localPosition = vec;
	}
}
