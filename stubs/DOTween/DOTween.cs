// Stand-in for DG.Tweening.DOTween (DOTween): makes sequences.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>A new empty sequence; it starts on the next frame.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
