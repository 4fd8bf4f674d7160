/*
 * Runs a two-phase shop level. Dragging a pick item into its zone adds its sprite to the bag,
 * hides the item and fills the heart bar. When goodsBag raises OnPickOver, showDressPage pops the
 * tool plate and brings in the character. Dropping a dress tool then changes the matching outfit
 * part. A finger hint guides each phase and is removed on any drag start or on replay.
 */
using UnityEngine;

public class ShoppingUI : UIController {
	/// <summary>
	/// 选取物品区域
	/// </summary>
	public Transform shopPickGoods;

	public GoodsBag goodsBag;

	public ShopCharacter shopCharacter;

	public HeartBar heartBar;

	private CollisionEnterTool[] m_pickTools;

	private FingerTips m_fingerTips;

	protected override void Start() {
		base.Start();

		// Cached so replay can restore every pick item.
		m_pickTools = shopPickGoods.GetComponentsInChildren<CollisionEnterTool>();
		foreach(CollisionEnterTool tool in m_pickTools) {
			tool.OnEnterZone += OnPickGoods;
			tool.OnDragStart += OnDragStart;
		}

		CollisionReplaceTool[] replaceTools = toolsPlate.GetComponentsInChildren<CollisionReplaceTool>();
		foreach(CollisionReplaceTool tool in replaceTools) {
			tool.OnPastered += OnDress;
			tool.OnDragStart += OnDragStart;
		}

		heartBar.gameObject.SetActive(false);

		goodsBag.OnPickOver += showDressPage;

		// tool6 is locked once, a tenth of a second after Start.
		Invoke("lockTools", 0.1f);

		showBook(GameData.Instance.CurrentLevelId, "Shopping/hannah34", 7, 1);
	}

	/// <summary>
	/// 锁死tool6
	/// </summary>
	private void lockTools() {
		BaseTool tool6 = getTool("tool6");
		string lockId = getMainToolLockId(tool6);
		lockTool(tool6, lockId, MiniShopController.ShopType.Levels);
	}

	public override void StartGame() {
		UIButton.ShowUIButton();

		// The hint is created only once; m_pickTools needs at least three entries for index 2.
		if(m_fingerTips == null) {
			m_fingerTips = FingerTips.Create();
			Vector3 fromPos = m_pickTools[2].transform.position + new Vector3(0.5f, 0, 0);
			Vector3 toPos = goodsBag.transform.position + new Vector3(0.2f, 1f, 0);
			m_fingerTips.showTips(fromPos, toPos, 2, -1);
		}

		heartBar.gameObject.SetActive(true);
	}

	public override void replay() {
		base.replay();

		shopCharacter.reset();
		toolsPlate.hideImediately();
		goodsBag.reset();
		foreach(CollisionEnterTool tool in m_pickTools) {
			// Undoes the per-item changes made by OnPickGoods.
			tool.drag.sendHoverEvent = true;
			tool.tool_default_Image.gameObject.SetActive(true);
		}

		heartBar.gameObject.SetActive(true);
		heartBar.setPercent(0);

		removeDragTips();
	}

	private void OnDragStart() {
		removeDragTips();
	}

	private void removeDragTips() {
		if(m_fingerTips != null) {
			Destroy(m_fingerTips.gameObject);
			m_fingerTips = null;
		}
	}

	private void OnPickGoods(CollisionEnterTool tool) {
		goodsBag.addGoods(tool.tool_default_Image.sprite);

		GameObject star = Instantiate(Resources.Load<GameObject>("1toolstar"));
		star.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		star.transform.position = tool.transform.position;

		// The item snaps back and stops sending hover events so it cannot be picked twice.
		tool.drag.BackImmediate();
		tool.drag.sendHoverEvent = false;
		tool.tool_default_Image.gameObject.SetActive(false);

		// Fraction of the bag filled: a capacity of 4 with 3 items gives 0.75.
		float percent = goodsBag.goodsCount * 1f / goodsBag.goodsCapacy;
		heartBar.setPercent(percent);

		// A full bag hides the bar and calls pickOver.
		if(goodsBag.goodsCount == goodsBag.goodsCapacy) {
			heartBar.gameObject.SetActive(false);
			goodsBag.pickOver();

			AudioManager.Instance.PlaySoundEffect("Training/good_job", 1, 0);
		}
	}

	private void showDressPage() {
		toolsPlate.popTools();
		shopCharacter.showCharacter();

		Invoke("showDressClothTips", 1f);
	}

	private void showDressClothTips() {
		if(m_fingerTips == null) {
			BaseTool tool1 = getTool("tool1");
			m_fingerTips = FingerTips.Create();
			Vector3 fromPos = tool1.transform.position + new Vector3(0, 0, 0);
			// The hint runs from tool1 to a point 5 to the right of and 8 above the character.
			Vector3 toPos = shopCharacter.character.transform.position + new Vector3(5, 8, 0);
			m_fingerTips.showTips(fromPos, toPos, 2, -1);
		}
	}

	private void OnDress(CollisionReplaceTool tool, Collider2D col) {
		string toolName = tool.toolName;
		// tool1 to tool6 map to hair, jacket, pants, ball, socks and shoes; any other name still
		// finishes the tool.
		if(toolName.Equals("tool1")) {
			shopCharacter.showHair(false);
		} else if(toolName.Equals("tool2")) {
			shopCharacter.showCloth(false);
		} else if(toolName.Equals("tool3")) {
			shopCharacter.showPants(false);
		} else if(toolName.Equals("tool4")) {
			shopCharacter.showBall(false);
		} else if(toolName.Equals("tool5")) {
			shopCharacter.showSock(false);
		} else if(toolName.Equals("tool6")) {
			shopCharacter.showShoes(false);
		}

		tool.finishTool();

		//粒子动效
		showToolParticles(col.transform.position);
	}

	protected override int getLevelStar() {
		// Gives 3 stars once the level is done, 2 once the bag is full and 0 otherwise.
		if(isLevelDone) {
			return 3;
		}

		if(goodsBag.goodsCount == goodsBag.goodsCapacy) {
			return 2;
		}

		return 0;
	}

	public override void levelDone() {
		base.levelDone();
	}
}
