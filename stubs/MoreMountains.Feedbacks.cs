// Stand-in for MoreMountains.Feedbacks, Feel's MMFeedbacks: a feedback is screen juice, and with
// nothing rendered it does nothing.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        public void PlayFeedbacks() { }
    }
}
