/*
 * Cleans collider sprites by rubbing. Outside the SpirteIn step, each rub on a collider with a
 * RubCounter shrinks it until hoverCount rubs are reached, and the next rub hands it to the base
 * clean.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class RubCleanTool : CleanTool
{
    /// <summary>
    /// 摸多少下可以消失
    /// </summary>
    public int hoverCount = 20;
    public string rubSoundPath = string.Empty;
    /// <summary>
    /// rub 声音音频的 GUID
    /// </summary>
    private string m_rubSoundId = string.Empty;

    protected override void clean(Collider2D col)
    {
        // In the SpirteIn step rubs are not counted and the base clean runs at once; in other
        // steps, colliders without a RubCounter are ignored.
        if (cleanStep == CleanStep.SpirteIn)
        {
            base.clean(col);
        }
        else
        {
            RubCounter counter = col.transform.GetComponent<RubCounter>();
            if (counter != null)
            {
                if (counter.rubCount < hoverCount)
                {
                    counter.rubCount++;
                    // Scale falls linearly from 1 to 0.6. With hoverCount 20, the first rub gives
                    // 19*0.4/20+0.6 = 0.98 and the twentieth gives 0.6.
                    float scale = (float)(hoverCount - counter.rubCount) * 0.4f / (float)hoverCount;
                    scale += 0.6f;
                    col.transform.localScale = Vector3.one * scale;
                    playRubSound();
                }
                else
                {
                    base.clean(col);
                }
            }
        }        
    }

    private void playRubSound()
    {        
        // A clip starts only when none is tracked, and clearRubSound stops it after 0.5 seconds,
        // so steady rubbing restarts the sound about twice a second.
        if (m_rubSoundId.Equals(string.Empty) && !rubSoundPath.Equals(string.Empty))
        {
            m_rubSoundId = AudioManager.Instance.PlayMusic(rubSoundPath, 1f, false);
            StartCoroutine(clearRubSound());
        }
    }    

    IEnumerator clearRubSound()
    {
        yield return new WaitForSeconds(0.5f);
        if (!m_rubSoundId.Equals(string.Empty))
        {
            AudioManager.Instance.StopMusicByGUID(m_rubSoundId);
            m_rubSoundId = string.Empty;
        }
    }
}
