/*
 * A ball variant that bounces with the same jumpForce but plays its own sound and hit effect,
 * placed 4 units above the jumper instead of 3.
 */
using UnityEngine;

public class JumpStar : JumpBall {
	protected override void Start() {
		base.Start();
	}

	public override void effectJumper(HighJumper jumper) {
		jumper.jump(jumpForce);
		AudioManager.Instance.PlaySoundEffect("CheerLead/select_filtericon2", 1, 0);
		playRandomVoice();

		GameObject star = Instantiate(Resources.Load<GameObject>("14hit"));
		star.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		star.transform.position = jumper.transform.position + new Vector3(0, 4, 0);
	}

	public override void broken() {
		base.broken();
	}
}
