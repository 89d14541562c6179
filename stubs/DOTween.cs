// Stand-in for the DOTween library: a DOTweenAnimation component that only records whether it is playing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }

        public void DOPlay() { IsPlaying = true; }
        public void DORewind() { IsPlaying = false; }
        public void DOPause() { IsPlaying = false; }
    }
}
