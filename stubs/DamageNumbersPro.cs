// Stand-in for DamageNumbersPro, Damage Numbers Pro's popups: a popup is its text.
using UnityEngine;

namespace DamageNumbersPro
{
    public class DamageNumber : MonoBehaviour
    {
        public string leftText;
        public string topText;
    }
}
