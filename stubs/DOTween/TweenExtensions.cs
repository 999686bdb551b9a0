// Stand-in for DG.Tweening.TweenExtensions (DOTween): the calls the game makes on a tween it keeps.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Kills the tween (completing it first if asked); a sequence's parts go with it.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.Kill();
        }
    }
}
