/*
 * Display modes for a monster: static, shaking, fading in, fading out.
 */
namespace ClassLibrary
{
    public enum MonsterAnimationMode
    {
        Static, 
        Shake,
        FadeIn,
        FadeOut,
    }
}
