/*
 * Plays a particle burst and a "Punch" iTween event on a score label, and tracks a score value
 * that can be tweened toward a target.
 */
using System.Collections;
using UnityEngine;

public class DiamondAddAnimation : MonoBehaviour
{
    public ParticleEmitter particleAnim;
    public int addCount = 1000;
    private int currentScore = 0;
    private int visibleScore = 0;
    public float timeAnimAdd = .5f;
    public GameObject objShake;
    public UILabel label;
    /// <summary>
    /// Blocks new punch animations until EndTweenAnimation clears it, so PlayAnimation stays idle
    /// until then.
    /// </summary>
    private bool isWorkTween = false;

    void Update()
    {

    }

    void AnimateVisibleScore()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", visibleScore);
        hash.Add("to", currentScore);
        hash.Add("onupdate", "ChangeVisibleScore");
        hash.Add("ignoretimescale", true);
        hash.Add("time", timeAnimAdd);
        // iTween calls ChangeVisibleScore by name on each update, with values from visibleScore to
        // currentScore over timeAnimAdd seconds, ignoring Time.timeScale.
        iTween.ValueTo(gameObject, hash);
    }

    public void PlayAnimation()
    {
        // Does nothing while the label is inactive or a punch is still running.
        if (label.gameObject.active && !isWorkTween)
        {
            particleAnim.Emit();
            iTweenEvent.GetEvent(label.gameObject, "Punch").Play();  
            isWorkTween = true;
        }
    }  

    public void EndTweenAnimation()
    {
        isWorkTween = false;
    }

    void ChangeVisibleScore(int i)
    {
        this.visibleScore = i;
    }

    public void AddScore(int i)
    {
        // Sets both values at once, so a later AnimateVisibleScore would tween from a value to
        // itself.
        this.currentScore = i;
        this.visibleScore = i;    
    }

    public void SetNoAnimation(int i)
    {
        this.currentScore = i;
        this.visibleScore = this.currentScore;
    }

}
