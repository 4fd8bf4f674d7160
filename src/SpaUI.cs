/*
 * Controls the spa level: it sets up tool hooks and locks, reacts to popped pimples, runs the
 * plaster selection and scores the level by finished tools. Choosing a plaster swaps back to the
 * main tools, makes every pimple vanish and finishes tool2 one second later, which also fires
 * tool2's particle hook.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;

public class SpaUI : UIController {
	public SpaNpc spaNpc;
	public SecondTools secondTools;
	public Transform pustules;
	public UIEffect characterEffect;

	protected override void Start ()
	{
		base.Start ();
		// Invoked by name after 0.1 seconds, so renaming initTools silently stops this setup.
		Invoke ("initTools", 0.1f);
		showBook(GameData.Instance.CurrentLevelId,"Spa/hannah18",7f,1f);
	}

	void initTools(){
		BaseTool tool2 = getTool ("tool2");
		tool2.OnFinished += (tool)=>{
			showToolParticles(characterEffect.transform.position);
		};
		
		BaseTool tool4 = getTool ("tool4");
		tool4.OnFinished += (tool)=>{
			showToolParticles(characterEffect.transform.position);
		};
		
		BaseTool tool5 = getTool ("tool5");
		string lockId5 = getMainToolLockId (tool5);
		lockTool (tool5, lockId5,MiniShopController.ShopType.Levels);
	}

	public override void StartGame(){
		toolsPlate.popTools();
		UIButton.ShowUIButton();
		characterEffect.show ();
	}

	public override void replay(){
		base.replay ();
		spaNpc.reset ();
	}

	public void OnBrokenPustule(){
		StartCoroutine (spaNpc.OnBrokenPustule ());	
	}

	public void showPaster(){
		toolsPlate.hideTools (0f);
		Transform textureContainer = secondTools.loadSecondTools ("secondTools/Pasters");
		ToolsImageLoader loader = textureContainer.GetComponent<ToolsImageLoader> ();
		loader.OnSelectItem += OnSelectPaster;
		PasterTool[] pastersTool = textureContainer.GetComponentsInChildren<PasterTool> ();
		for(int i=0;i<pastersTool.Length;i++){
			PasterTool tool = pastersTool[i];
			// Every plaster targets the pimple container, so pasting acts on the Pustule objects.
			tool.collidersContainer = pustules;
			tool.updateContainer ();
			tool.OnPastered += ()=>{
				loader.showSelectBtn();
			};

			// Odd indexes lock the second, fourth and later plasters behind the tools shop.
			if(i%2 == 1){
				string lockId = getSecondToolLockId (tool);
				lockTool (tool, lockId,MiniShopController.ShopType.Tools);
			}
		}
		secondTools.popTools ();
	}

	void OnSelectPaster(){
		AudioManager.Instance.PlaySoundEffect ("Spa/hannah21");
		toolsPlate.popTools ();
		secondTools.hideTools (0f);
		Pustule[] pustules = this.pustules.GetComponentsInChildren<Pustule> ();
		foreach (Pustule pustule in pustules) {
			pustule.disAppear();
		}
		StartCoroutine (delayFinish ("tool2", 1f));
	}
		
	IEnumerator delayFinish(string toolName,float delay){
		yield return new WaitForSeconds (delay);
		BaseTool tool = getTool (toolName);
		if (tool != null) {
			tool.finishTool ();
		}
	}

	protected override void onToolDone (string toolName)
	{
		base.onToolDone (toolName);
	}

	protected override int getLevelStar ()
	{
		// Five finished tools give 3 stars, three or four give 2, one or two give 1, and zero or
		// any other count gives 0.
		if (toolsFinishedCount == 5) {
			return 3;
		} else if (toolsFinishedCount >= 3 && toolsFinishedCount <= 4) {
			return 2;
		} else if (toolsFinishedCount >= 1 && toolsFinishedCount <= 2) {
			return 1;
		}
		return 0;
	}

	public override void levelDone ()
	{
		base.levelDone ();
	}
}
