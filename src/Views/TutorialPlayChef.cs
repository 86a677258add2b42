using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// A pulsing finger over the play button until the player first presses it.
    /// </summary>
    public class TutorialPlayChef : MonoBehaviour
    {
        [Required] public Breath Finger;

        public void PlayTutorial()
        {
            StopTutorial();
            Finger.gameObject.SetActive(true);
            Finger.Play();
        }

        public void StopTutorial()
        {
            Finger.Clear();
            Finger.gameObject.SetActive(false);
        }
    }
}
