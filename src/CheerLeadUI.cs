/*
 * Runs one throw round. The tap event starts go321, and when its OnAnimationEnd fires the teammate
 * throws the jumper. While the jumper rises, Update steers it toward the pointer, spawns ball
 * waves and raises the score. Landing saves the best score, judges success against
 * requireFlyHeight and starts a fade: onFadeEnd builds a paused end animation and onShowEnd plays
 * it with timed voices. Success ends the level after 15 seconds and failure offers a replay after
 * 7; a replay click reuses the fade with m_showFlyEndAnimation false, so onFadeEnd calls replay
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class CheerLeadUI : UIController {
	public HighJumper highJumper;

	public Teammate teammate;

	public BallManager ballManager;

	public TapBegin tapBegin;

	public Go321 go321;

	public ReplayController replayController;

	public Text currentScoreTxt;
	public Text needScoreTxt;
	public Text maxScoreTxt;

	public Text currentScoreTxtMain;
	public Text needScoreTxtMain;
	public Text maxScoreTxtMain;

	public FadeLayer fadeLayer;

	public BreakRecord breakRecord;

	public Transform moreGames;

	public int requireFlyHeight = 100; //通关所需高度

	/// <summary>
	/// 飞行结束动画
	/// </summary>
	private Spine.Unity.SkeletonAnimation m_flyEndAnimation;

	/// <summary>
	/// 游戏结束是否播放动画
	/// </summary>
	private bool m_showFlyEndAnimation = true;

	/// <summary>
	/// Holds the last height read while the jumper rose, truncated to whole units. It drives the
	/// score text, the difficulty, the success check and the star count.
	/// </summary>
	private int m_flytHeight = 0;

	/// <summary>
	/// Best height shown on screen; it is copied to GameData.Instance.MaxScore on each landing.
	/// </summary>
	private int m_maxScore = 0;

	private bool m_isMouseMoved;

	private float m_ballCreateInterval = 1f; //生成球的时间间隔

	private bool m_startCreateBall = false; //开始生成球

	private bool m_flySuccess = false; //是否飞行成功

	/// <summary>
	/// Starts equal to the interval, so the first wave spawns on the first rising frame after ball
	/// creation is enabled.
	/// </summary>
	private float m_timer = 1f;

	private int m_ballCreateCount = 3; //每次生成球的个数

	protected override void Start() {
		base.Start();

		teammate.jumper = highJumper;
		highJumper.OnHitFloor += OnHitFloor;

		setCurrentScore(0);
		setBestScore(GameData.Instance.MaxScore);
		needScoreTxt.text = "Target: " + requireFlyHeight + " Feet";
		needScoreTxtMain.text = needScoreTxt.text;

		replayController.gameObject.SetActive(false);
		replayController.OnClickReplay += clickReplay;

		fadeLayer.onFadeEnd += delegate () {
			if(m_showFlyEndAnimation) {
				showFlyEndAnimation();
			} else {
				replay();
			}
		};

		fadeLayer.onShowEnd += delegate () {
			if(m_showFlyEndAnimation) {
				playFlyEndAnimation();
			}
		};

		tapBegin.OnTapBegin += delegate () {
			AudioManager.Instance.PlaySoundEffect("CheerLead/hannah39", 1, 1);
			go321.show321GO();
		};

		go321.OnAnimationEnd += delegate () {
			startJump();
		};

		showBook(GameData.Instance.CurrentLevelId, "CheerLead/hannah38", 10, 1);
	}

	public override void StartGame() {
		base.StartGame();
		tapBegin.showTap();
	}

	private void clickReplay() {
		m_showFlyEndAnimation = false; //设定游戏结束不播放动画
		fadeLayer.fadeDelayTime = 0.1f;
		fadeLayer.changeView();
	}

	/// <summary>
	/// replay之后从tap开始
	/// </summary>
	public override void replay() {
		base.replay();

		m_ballCreateCount = 3;
		m_timer = 1f;
		m_flytHeight = 0;
		// The last landing's end timers and voices must not carry into the new round.
		CancelInvoke();
		stopVoices();
		setCurrentScore(0);
		teammate.gameObject.SetActive(true);
		tapBegin.showTap();

		// A star-view replay before any landing has no end animation to destroy.
		if(m_flyEndAnimation != null)
			Destroy(m_flyEndAnimation.gameObject);
		m_flyEndAnimation = null;

		replayController.gameObject.SetActive(false);
	}

	/// <summary>
	/// teammate丢jumper
	/// </summary>
	private void startJump() {
		teammate.throwJumper();

		//开始时重置
		m_flySuccess = false;

		m_startCreateBall = false;
		// Ball waves start through startCreateBall half a second after the throw is requested.
		Invoke("startCreateBall", 0.5f);

		//是否已经超越了best score
		if(GameData.Instance.MaxScore > 0) {
			// The marker sits at world y equal to the stored best, the same scale getFlyHeight
			// uses for the score.
			Vector3 pos = new Vector3(0, GameData.Instance.MaxScore, 0);
			breakRecord.setRecord(pos);
		}

		moreGames.gameObject.SetActive(false);
	}

	/// <summary>
	/// 开始生产球
	/// </summary>
	private void startCreateBall() {
		m_startCreateBall = true;
	}

	private void OnHitFloor() {
		// Centres the jumper horizontally before catchJumper moves the teammate onto it.
		Vector3 pos = highJumper.transform.localPosition;
		pos.x = 0;
		highJumper.transform.localPosition = pos;

		teammate.catchJumper();
		// updateScore raised m_maxScore during the flight, so this stores the new best or rewrites
		// the old one.
		GameData.Instance.MaxScore = m_maxScore;

		if(m_flytHeight >= requireFlyHeight) {
			m_flySuccess = true;

			AudioManager.Instance.PlaySoundEffect("Training/hannah16", 1f, 0f);
		} else {
			m_flySuccess = false;
		}

		m_showFlyEndAnimation = true;
		// Uses a one-second fade delay after a landing, against 0.1 seconds for a replay click.
		fadeLayer.fadeDelayTime = 1f;
		fadeLayer.changeView();

		moreGames.gameObject.SetActive(true);
	}

	/// <summary>
	/// 游戏结束，显示经常的动画
	/// </summary>
	private void showFlyEndAnimation() {
		//隐藏其他不想干
		teammate.reset();
		highJumper.reset();
		teammate.gameObject.SetActive(false);
		highJumper.gameObject.SetActive(false);

		string animName = m_flySuccess ? "successAnimation" : "failedAnimation";
		// The prefab name comes from the success flag set at landing.
		GameObject anim = Instantiate(Resources.Load(animName) as GameObject);
		anim.transform.SetParent(GameObject.Find("/GameLayer/Floor").transform, false);

		m_flyEndAnimation = anim.GetComponent<Spine.Unity.SkeletonAnimation>();
		// The animation stays at time scale zero until onShowEnd calls playFlyEndAnimation.
		m_flyEndAnimation.timeScale = 0; //暂停
	}

	//纯粹播放动画
	private void playFlyEndAnimation() {
		//动画开始播放
		m_flyEndAnimation.timeScale = 1;

		if(m_flySuccess) {
			// startVoices and voicesTime are filled with matching lengths before playVoices runs,
			// and entry 0 has no clip.
			startVoices = new string[5] { string.Empty,
				"CheerLead/scott1",
				"CheerLead/hannah42",
				"CheerLead/scott2",
				"CheerLead/hannah43"
			};

			voicesTime = new float[5] { 2f,
				3f,
				2f,
				5f,
				3f
			};

			// replay's CancelInvoke cancels these timers if a new round starts first.
			Invoke("showSuccessParticle", 5f);
			Invoke("OnSuccessAnimationEnd", 15);
		} else {
			startVoices = new string[3] { string.Empty,
				"CheerLead/hannah44",
				"CheerLead/hannah45"
			};

			voicesTime = new float[3] { 0f,
				2f,
				5f
			};

			Invoke("OnFailedAnimationEnd", 7);
		}

		playVoices();
	}

	private void showSuccessParticle() {
		GameObject particels = Instantiate(Resources.Load<GameObject>("15love"));
		particels.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		// The particles are placed at the end animation's world position.
		particels.transform.position = m_flyEndAnimation.transform.position;
	}

	/// <summary>
	/// 游戏完成，通关
	/// </summary>
	private void OnSuccessAnimationEnd() {
		levelDone();
	}

	/// <summary>
	/// 游戏结束，给机会重做
	/// </summary>
	private void OnFailedAnimationEnd() {
		showReplay();

		AudioManager.Instance.PlaySoundEffect("CheerLead/hannah41", 1f, 0f);
	}

	/// <summary>
	/// 重做按钮
	/// </summary>
	private void showReplay() {
		replayController.showReplayBtn();
	}

	/// <summary>
	/// 控制左右移动和造球
	/// </summary>
	private void Update() {
		//这个UI这样体验不好，不控制正在jump姑且这样
		if(!highJumper.IsJumping) {
			return;
		}

		// While the button is held, each frame retargets the one-second tween toward the pointer's
		// world x, which moveToPositionX clamps to the screen.
		if(Input.GetMouseButton(0)) {
			if(!m_isMouseMoved) {
				m_isMouseMoved = true;
			}

			if(m_isMouseMoved) {
				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				highJumper.moveToPositionX(pos.x);
			}
		}

		//为了体验更好，加上Up事件回调
		if(Input.GetMouseButtonUp(0)) {
			if(m_isMouseMoved) {
				m_isMouseMoved = false;
				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				highJumper.moveToPositionX(pos.x);
			}
		}

		//以下仅当jump上升过程
		if(highJumper.IsUp && m_startCreateBall) {
			m_timer += Time.deltaTime;
			// With an interval of 1, waves spawn about once per second of rising time.
			if(m_timer >= m_ballCreateInterval) {
				m_timer = 0;
				createBall();
			}

			updateScore();
			updateGameDifficulty();
		}
	}

	/// <summary>
	/// 创建一波球
	/// </summary>
	private void createBall() {
		//m_ballCreateCount 个球，把屏幕限定区域分成m_ballCreateCount个区域，然后在每个区域随机一个点

		float section = (highJumper.MaxX - highJumper.MinX) / m_ballCreateCount;

		// The MinX..MaxX range is cut into m_ballCreateCount equal slices, and each slice gets one
		// ball at a random x inside it. For example, MinX -4, MaxX 4 and two balls give slices
		// -4..0 and 0..4.
		for(int i = 0; i < m_ballCreateCount; i++) {
			float ballX = highJumper.MinX + section * i + Random.Range(0, section);

			// Balls spawn between 5.12 and 7.12 units above the camera's y.
			float ballY = highJumper.jumperCamera.transform.position.y +
			5.12f + Random.Range(0, 2f);

			ballManager.createBall(ballX, ballY);
		}
	}



	private void updateScore() {
		m_flytHeight = (int)highJumper.getFlyHeight();
		setCurrentScore(m_flytHeight);

		// Once the flight passes the best, the best follows it every frame, while the marker
		// breaks only once because IsBreakRecord guards it.
		if(m_flytHeight > m_maxScore) {
			setBestScore(m_flytHeight);

			if(!breakRecord.IsBreakRecord) {
				breakRecord.breakRecord();
			}
		}
	}

	private void setCurrentScore(int score) {
		currentScoreTxt.text = "Current: " + score + " Feet";
		currentScoreTxtMain.text = currentScoreTxt.text;
	}

	private void setBestScore(int score) {
		m_maxScore = score;
		maxScoreTxt.text = "Best: " + m_maxScore + " Feet";
		maxScoreTxtMain.text = maxScoreTxt.text;
	}

	/// <summary>
	/// 高度限制球的个数
	/// </summary>
	private void updateGameDifficulty() {
		// Waves get smaller as height grows: 3 balls up to 10, 2 above 10 and 1 above 50. Only
		// replay restores 3.
		if(m_flytHeight > 50) {
			m_ballCreateCount = 1;
		} else if(m_flytHeight > 10) {
			m_ballCreateCount = 2;
		}
	}

	protected override int getLevelStar() {
		// With requireFlyHeight 100, 100 or more gives 3 stars, 50 gives 2, 25 gives 1 (integer
		// division), and anything lower gives 0.
		if(m_flytHeight >= requireFlyHeight) {
			return 3;
		}

		if(m_flytHeight >= (requireFlyHeight / 2)) {
			return 2;
		}

		if(m_flytHeight >= (requireFlyHeight / 4)) {
			return 1;
		}

		return 0;
	}

	public override void levelDone() {
		base.levelDone();

		replayController.gameObject.SetActive(false);
	}
}
