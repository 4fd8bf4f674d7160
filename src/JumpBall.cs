/*
 * A ball that bounces the jumper. HighJumper's trigger calls effectJumper and then broken, and a
 * ball that is never hit destroys itself after lifeTime seconds. Both paths clear hitEneble first,
 * so the ball cannot trigger again before Destroy takes effect.
 */
using System.Collections;
using UnityEngine;

public class JumpBall : MonoBehaviour {
	public float jumpForce = 1000f;

	public float lifeTime = 3; //声明周期，纯粹表示多长时间自动消失，如果未被碰撞的话

	private bool m_hitEneble = true; //hit有效?

	public bool hitEneble {
		get { return m_hitEneble; }
	}

	protected virtual void Start() {
		StartCoroutine(autoBroken());
	}

	/// <summary>
	/// 将jumper弹飞yeah
	/// </summary>
	public virtual void effectJumper(HighJumper jumper) {
		jumper.jump(jumpForce);

		AudioManager.Instance.PlaySoundEffect("CheerLead/select_filtericon8", 1, 0);
		playRandomVoice();

		GameObject star = Instantiate(Resources.Load<GameObject>("13hit"));
		star.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		star.transform.position = jumper.transform.position + new Vector3(0, 3, 0);
	}

	public virtual void broken() {
		m_hitEneble = false;

		Destroy(gameObject);
	}

	private IEnumerator autoBroken() {
		yield return new WaitForSeconds(lifeTime);

		m_hitEneble = false;
		Destroy(gameObject);
	}

	/// <summary>
	/// 声音
	/// </summary>
	protected void playRandomVoice() {
		string[] voices = {
			"Training/amazing",
			"Training/great",
			"Training/perfect",
			"Training/good_job"
		};

		// Integer Random.Range excludes 4, so any index from 0 to 3 can be picked.
		int index = Random.Range(0, 4);

		AudioManager.Instance.PlaySoundEffect(voices[index], 1, 0);
	}
}
