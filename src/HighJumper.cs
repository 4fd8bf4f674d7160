/*
 * Drives the thrown jumper. startJump places it and launches it with an upward force, each ball
 * hit calls jump for a fresh impulse, and FixedUpdate detects the fall and starts jumpDown.
 * LateUpdate pins the camera's x, keeps its y at or above zero and repositions the backgrounds.
 * Floor contact raises OnHitFloor, and after endJump clears m_isJumping later contacts and
 * triggers are ignored.
 */
using UnityEngine;
using DG.Tweening;

public class HighJumper : MonoBehaviour {
	private const string Anim_Fly = "3fly";
	private const string Anim_FlyAgain = "4fly2";
	private const string Anim_BrokenRecord = "5fly3";
	private const string Anim_Drop = "6drop";
	private const string Anim_DropFloor = "7Floor";
	private const string Anim_StandFloor = "8Floor2";

	/// <summary>
	/// 相机
	/// </summary>
	public Camera jumperCamera;

	public BackGroundManager backGroundManager;

	/// <summary>
	/// jump动画
	/// </summary>
	public Spine.Unity.SkeletonAnimation jumperAnimation;

	/// <summary>
	/// True from launch until the first fixed step with downward velocity. CheerLeadUI spawns balls
	/// and scores only while it holds.
	/// </summary>
	private bool m_isUp; //是否在jump上升过程

	private bool m_isJumping;

	private Rigidbody2D m_Rigidbody2D;

	/// <summary>
	/// Horizontal limits read from the screen edges in Start, used for clamping and for ball
	/// placement.
	/// </summary>
	private float m_MaxX, m_MinX;

	private Coroutine m_jumpDownCoroutine;

	public bool IsUp {
		get { return m_isUp; }
	}

	public bool IsJumping {
		get { return m_isJumping; }
	}

	public float MaxX {
		get { return m_MaxX; }
	}

	public float MinX {
		get { return m_MinX; }
	}

	private void Start() {
		m_Rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
		m_Rigidbody2D.freezeRotation = true;

		// The jumper stays hidden until startJump activates it.
		gameObject.SetActive(false);

		jumperAnimation.state.Complete += delegate (Spine.TrackEntry trackEntry) {
			if(trackEntry.Animation.name.Equals(Anim_DropFloor)) {
				SpineUtil.setAnimation(jumperAnimation, Anim_StandFloor, true, false);
			}
		};

		m_MaxX = Native2dScreenUtil.GetScreenMiddleRight().x;
		m_MinX = Native2dScreenUtil.GetScreenMiddleLeft().x;
	}

	/// <summary>
	/// jumper被关闭并隐藏
	/// </summary>
	public void reset() {
		jumperCamera.transform.localPosition = Vector3.zero;

		SpineUtil.setAnimation(jumperAnimation, Anim_Fly, false, true);

		gameObject.SetActive(false);
	}

	private void FixedUpdate() {
		if(!m_isJumping) {
			return;
		}

		if(m_isUp) {
			if(m_Rigidbody2D.velocity.y < 0) {
				//运动下坠，做下降开始的效果
				m_jumpDownCoroutine = StartCoroutine(jumpDown());
			}
		}
	}

	private System.Collections.IEnumerator jumpDown() {
		m_isUp = false;
		SpineUtil.setAnimation(jumperAnimation, Anim_Drop, false, true);

		yield return new WaitForSeconds(2f);

		float ScreenHeight = Native2dScreenUtil.GetScreenHeight();

		Vector3 pos = transform.position;
		// After two seconds without a hit, the jumper drops to its second screen slot. With
		// ScreenHeight 10, y 47 gives index 5, so y becomes 47 - 40 = 7. Index 1 or below is kept
		// as it is.
		int index = (int)((pos.y + ScreenHeight / 2) / ScreenHeight);
		if(index > 1) {
			pos.y = pos.y - ScreenHeight * (index - 1);//准备下坠
		}

		transform.position = pos;
	}

	private void LateUpdate() {
		//mario jump强制相机，这种方式可以变相为不强制相机
		Vector3 pos = jumperCamera.transform.position;

		if(pos.y < 0) {
			pos.y = 0f;
		}

		pos.x = 0;
		jumperCamera.transform.position = pos;

		backGroundManager.UpdateBackground(jumperCamera, m_isUp);
	}

	public void moveToPositionX(float x) {
		float pos = x;
		pos = pos > m_MaxX ? m_MaxX : pos;
		pos = pos < m_MinX ? m_MinX : pos;

		//改成moveToX模式，防止多次点右键或者左键线性速度叠加
		transform.DOKill(false);
		// The clamp keeps the target inside MinX..MaxX, and DOKill without completion drops any
		// running tween so the new one starts from the current x.
		transform.DOMoveX(pos, 1f, false);
	}

	public void startJump(Vector3 startPos) {
		m_isJumping = true;

		gameObject.SetActive(true);
		jumperCamera.depth = 0f;
		transform.position = startPos;

		m_isUp = true;

		// m_isUp was just set, so jump plays Anim_Fly without looping.
		jump(1500f, Anim_Fly);
	}

	/// <summary>
	/// 普通球或者记录球都调用该方法
	/// </summary>
	/// <param name="force">Force.</param>
	/// <param name="jumpAnim">Jump animation.</param>
	public void jump(float force, string jumpAnim = Anim_FlyAgain) {
		bool loop = false;
		if(!m_isUp) {
			loop = true; //jump刚开始时
		}

		SpineUtil.setAnimation(jumperAnimation, jumpAnim, false, loop);

		// Zeroing the velocity first gives every hit the same impulse, whatever the fall speed.
		m_Rigidbody2D.velocity = Vector2.zero;
		m_Rigidbody2D.AddForce(new Vector2(0f, force));

		//如果还在往下落，
		if(m_jumpDownCoroutine != null) {
			// A hit during jumpDown's two-second wait cancels the pull-down.
			StopCoroutine(m_jumpDownCoroutine);
			m_jumpDownCoroutine = null;
		}

		m_isUp = true;

		AudioManager.Instance.PlaySoundEffect("CheerLead/fly", 1f, 0);
	}

	public void endJump() {
		m_isJumping = false;
		SpineUtil.setAnimation(jumperAnimation, Anim_DropFloor, false, false);

		transform.DOKill(false);

		// Camera depth drops to -2 here and returns to 0 on the next startJump.
		jumperCamera.depth = -2f;
	}

	/// <summary>
	/// 已经飞行的高度
	/// </summary>
	/// <returns>The fly height.</returns>
	public float getFlyHeight() {
		return transform.position.y;
	}

	/// <summary>
	/// 暂时为Ball设计
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collider) {
		if(!m_isJumping) {
			return;
		}

		JumpBall jumpBall = collider.GetComponent<JumpBall>();
		// Together with broken, this lets each ball bounce the jumper at most once, even if a
		// trigger repeats before the deferred Destroy.
		if(jumpBall != null && jumpBall.hitEneble) {
			jumpBall.effectJumper(this);
			jumpBall.broken();
		}
	}

	public event System.Action OnHitFloor;

	//暂时为floor设计
	private void OnCollisionEnter2D(Collision2D collider) {
		if(!m_isJumping) {
			return;
		}

		// Only an object named Floor counts.
		if(collider.transform.name.Equals("Floor")) {
			if(OnHitFloor != null) {
				OnHitFloor();
			}
		}
	}
}
