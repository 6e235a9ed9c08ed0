using UnityEngine;

// Shows an axie (from its genes) or a monster chimera with its animations; the drawing itself is the renderer's.
public class AxieMixerController : MonoBehaviour
{
    public Axie axie;
    public ChimeraMap chimera;
    public MixerType mixerType;
    public string defaultAnimation = "action/idle/normal";
    public string attackAnimation = "attack/melee/normal-attack";
    public string currentAnimation;

    /// <summary>
    /// Starting a mix only sets currentAnimation back to the default; nothing here changes the axie
    /// or chimera.
    /// </summary>
    public void InitiateMix()
    {
        PlayDefaultAnimation();
    }

    public void PlayDefaultAnimation()
    {
        currentAnimation = defaultAnimation;
    }

    public void PlayAttack()
    {
        currentAnimation = attackAnimation;
    }
}
