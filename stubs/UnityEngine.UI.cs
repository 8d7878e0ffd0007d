// Stand-in for UnityEngine.UI, Unity's UI package: only the Image fill that the money bar sets.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
    }
}
