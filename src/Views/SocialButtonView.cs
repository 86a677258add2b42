/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace MainApplication.Views
{
    public class SocialButtonView : MonoBehaviour
    {
    }
}
